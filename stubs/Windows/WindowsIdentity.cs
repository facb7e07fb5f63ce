// Stand-in for System.Security.Principal.WindowsIdentity (Windows-only in .NET): the current user of
// this machine, in Windows' DOMAIN\user form (machine name\user name).
namespace System.Security.Principal
{
    public class WindowsIdentity
    {
        private WindowsIdentity(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static WindowsIdentity GetCurrent() => new WindowsIdentity(Environment.MachineName + "\\" + Environment.UserName);
    }
}
