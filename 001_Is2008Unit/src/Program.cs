using System;
using System.Security;
using System.Management;
using Microsoft.Win32;
namespace Is2008Unit
{
    class Program
    {
        private static byte[] sign = new byte[4] { 83, 69, 67, 85 };

        private static byte[] byCommandBState;


        static void Main(string[] args)
        {
            try {
                //
                // Connect to the BIOS interface class in the wmi namespace.
                //
                ManagementPath classPath = new ManagementPath();
                classPath.ClassName = "hpqBIntM";
                classPath.NamespacePath = "root\\wmi";
                ManagementClass mc = new ManagementClass(classPath);

                //call the commandB method
                foreach (ManagementObject dtc in mc.GetInstances())
                {
                    //
                    // build the input data for hpqBIOSInt128 to get the commandB state
                    //
                    ManagementPath biosPath = new ManagementPath();
                    dtc.Get();
                    biosPath.ClassName = "hpqBDataIn";
                    biosPath.NamespacePath = "root\\wmi";
                    ManagementClass biosObj = new ManagementClass(biosPath);
                    ManagementObject classInst = biosObj.CreateInstance();
                    classInst["Sign"] = sign;
                    classInst["Command"] = 0x1; //fixed Command B
                    classInst["CommandType"] = 0x0D; //fixed CommandType
                    classInst["Size"] = 0x00;  //fixed Size
                    //
                    // invoke method for get commandB state
                    //
                    ManagementBaseObject inParams = dtc.GetMethodParameters("hpqBIOSInt128");
                    inParams["InData"] = classInst;
                    ManagementBaseObject outParams = dtc.InvokeMethod("hpqBIOSInt128", inParams, null);
                    ManagementBaseObject outBios = (ManagementBaseObject)outParams["OutData"];
                    uint ret = (uint)outBios["rwReturnCode"];
                    if (ret == 0)
                    {
                        byCommandBState = (byte[])outBios["Data"];

                        //Open the registry key and set the 2009Unit to yes/no accordingly
                        RegistryKey keyCurrentUser = Registry.CurrentUser.OpenSubKey("Software\\Hewlett-Packard\\HP Quick Launch Buttons", true);
                        RegistryKey keyLocalMachine = Registry.LocalMachine.OpenSubKey("Software\\Hewlett-Packard\\HP Quick Launch Buttons", true);
                        if (keyCurrentUser == null)
                        {
                            keyCurrentUser = Registry.CurrentUser.CreateSubKey("Software\\Hewlett-Packard\\HP Quick Launch Buttons");
                        }
                        if (keyLocalMachine == null)
                        {
                            keyLocalMachine = Registry.LocalMachine.CreateSubKey("Software\\Hewlett-Packard\\HP Quick Launch Buttons");
                        }
                        //Register OldUnit to No
                        keyCurrentUser.SetValue("OldUnit", "No");
                        keyLocalMachine.SetValue("OldUnit", "No");
                        //Test for 2009Unit

                        //Eval the cmdBState variable
                        if ((byCommandBState[0] & 0x10) == 0x10)
                        {
                            //2009 unit is found - regiser it and the data
                            keyCurrentUser.SetValue("2009Unit", "Yes");
                            keyLocalMachine.SetValue("2009Unit", "Yes");
                            keyLocalMachine.SetValue("2009Data", byCommandBState[0]);
                        }
                        else
                        {
                            //Not a 2009 with lsm
                            keyLocalMachine.SetValue("2009Unit", "No");
                            keyLocalMachine.SetValue("2009Data", byCommandBState[0]);
                        }
                        keyCurrentUser.Close();
                        keyLocalMachine.Close();
                    }
                    else
                    {
                        //Dump of cmdB interface failed
                        String sRet = String.Format("GetBIOSDevState returned with a return code of {0:X4}", ret);
                        //Not a 2009 with LSM
                        RegistryKey keyCurrentUser = Registry.CurrentUser.OpenSubKey("Software\\Hewlett-Packard\\HP Quick Launch Buttons", true);
                        RegistryKey keyLocalMachine = Registry.LocalMachine.OpenSubKey("Software\\Hewlett-Packard\\HP Quick Launch Buttons", true);
                        if (keyCurrentUser == null)
                        {
                            keyCurrentUser = Registry.CurrentUser.CreateSubKey("Software\\Hewlett-Packard\\HP Quick Launch Buttons");
                        }
                        if (keyLocalMachine == null)
                        {
                            keyLocalMachine = Registry.LocalMachine.CreateSubKey("Software\\Hewlett-Packard\\HP Quick Launch Buttons");
                        }
                        // we are on an old unit where can not display information about commandB
                        // assume nonintegrated
                        //Default to old unit
                        keyCurrentUser.SetValue("OldUnit", "Yes");
                        keyLocalMachine.SetValue("OldUnit", "Yes");
                        keyCurrentUser.SetValue("2009Unit", "No");
                        keyLocalMachine.SetValue("2009Unit", "No");
                        keyCurrentUser.Close();
                        keyLocalMachine.Close();
                    }

                }
            }
            catch (Exception ex)
            {
                String msg = ex.Message;
            }
        }
    }
}
