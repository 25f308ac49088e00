// Stand-in for WMI (System.Management) and the BIOS behind it, which do not run off Windows.
// It holds only the members that Is2008Unit calls. The class hpqBIntM in root\wmi has one
// instance; its method hpqBIOSInt128 answers a Command B request (Sign "SECU", Command 1,
// CommandType 0x0D) as the BIOS would. The BIOS state comes from the environment variable
// BIOS_COMMAND_B, the Command B data as hex digits (for example 10). Where it is unset, the
// BIOS is an older one that lacks the command and answers with a non-zero rwReturnCode, as it
// does to any other request.
using System.Collections.Generic;
using System.Text;

namespace System.Management
{
    public class ManagementPath
    {
        public string ClassName { get; set; }
        public string NamespacePath { get; set; }
    }

    public class ManagementBaseObject
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
            set { properties[propertyName] = value; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        private const uint CommandNotAvailable = 3;

        public void Get()
        {
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject();
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            if (methodName != "hpqBIOSInt128")
                throw new ArgumentException("Method not found: " + methodName);
            ManagementBaseObject request = (ManagementBaseObject)inParameters["InData"];
            string state = Environment.GetEnvironmentVariable("BIOS_COMMAND_B");
            bool commandB = state != null
                && Encoding.ASCII.GetString((byte[])request["Sign"]) == "SECU"
                && Convert.ToInt32(request["Command"]) == 1
                && Convert.ToInt32(request["CommandType"]) == 0x0D;
            ManagementBaseObject answer = new ManagementBaseObject();
            byte[] data = new byte[commandB ? state.Length / 2 : 0];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(state.Substring(2 * i, 2), 16);
            answer["rwReturnCode"] = commandB ? 0 : CommandNotAvailable;
            answer["Data"] = data;
            ManagementBaseObject outParameters = new ManagementBaseObject();
            outParameters["OutData"] = answer;
            return outParameters;
        }
    }

    public class ManagementClass : ManagementObject
    {
        private ManagementPath path;

        public ManagementClass(ManagementPath path)
        {
            this.path = path;
        }

        public ManagementObject[] GetInstances()
        {
            if (path.NamespacePath == "root\\wmi" && path.ClassName == "hpqBIntM")
                return new ManagementObject[] { new ManagementObject() };
            return new ManagementObject[0];
        }

        public ManagementObject CreateInstance()
        {
            return new ManagementObject();
        }
    }
}
