/*
 * Converts a native list of UTF-8 display names into a managed string array, keeping the native
 * order.
 */
using System.Collections.Generic;
using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoDynamicParticipantOrderInfo internal structure
  //
  public class V5VidyoDynamicParticipantOrderInfoCli
  {
    //
    // List of participants with current order.
    // 
    public string[] orderedDisplayNames;

    internal unsafe V5VidyoDynamicParticipantOrderInfoCli(V5VidyoDynamicParticipantOrderInfo* src)
    {
      {
        // Module1.edi gives the element count, and a count of zero yields an empty array, not
        // null.
        var size = Module1.edi((std.cd*)src);
        orderedDisplayNames = new string[size];
        for (var i = 0U; i < size; i++)
        {
          // Module1.edh fetches element i, and the result goes through Module1.dta before UTF-8
          // conversion.
          var val = Utf8UnicodeConverter.ToUnicode(Module1.dta(Module1.edh((std.cd*)src, i)));
          orderedDisplayNames[i] = val;
  	    }
	  }
    }

    /// <summary>
    /// orderedDisplayNames stays null.
    /// </summary>
    public V5VidyoDynamicParticipantOrderInfoCli()
    {
    }
  }
