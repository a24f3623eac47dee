// Stand-in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook, COM): Application, NameSpace, Table,
// Columns and OlDefaultFolders with the members that 004 OutlookController calls. No Outlook COM server exists here,
// so creating the Application fails as CoCreateInstance does when the class is not registered.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderContacts = 10,
    }

    public interface NameSpace : _NameSpace
    {
    }

    public interface Columns
    {
        void RemoveAll();
        object Add(string Name);
    }

    public interface Table
    {
        Columns Columns { get; }
        int GetRowCount();
        object GetArray(int MaxRows);
    }

    public class Application
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public Application()
        {
            throw new COMException("Outlook.Application is not registered.", REGDB_E_CLASSNOTREG);
        }

        public string Version { get { throw new InvalidComObjectException(); } }

        public NameSpace Session { get { throw new InvalidComObjectException(); } }

        public NameSpace GetNamespace(string Type) { throw new InvalidComObjectException(); }
    }
}
