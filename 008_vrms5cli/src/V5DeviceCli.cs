using System;

using vrms5cli;

//////////////////////////////////
///     デバイス　
//////////////////////////////////
/**
* デバイス情報のクラス
* @ingroup vrms5lite_group
*/
public class V5DeviceCli
{
    /// <summary>
    /// This holds the identifier and the readable name for one local device.
    /// </summary>
    public String id;			///< デバイスID
    public String name;			///< デバイス名
};
