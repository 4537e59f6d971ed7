/*
 * Copies the DigitalProductId and DigitalProductId4 values from the 64-bit view of the HKLM
 * Windows NT CurrentVersion key into the same key opened through Registry.LocalMachine, which uses
 * the process's default view. A value is written only where the source has it and the target lacks
 * it. The values are handled one after the other, and the first exception ends the run with exit
 * code 1.
 */
using System;
using Microsoft.Win32;

namespace ConsoleApplication1
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                RegistryKey HKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                // A missing key returns null, and the GetValue call then throws. The catch
                // reports that, and the DigitalProductId4 copy is skipped.
                RegistryKey RK = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                Object v1 = RK.GetValue("DigitalProductId");
                if (v1 != null)
                {
                    // Reopening with true asks for write access, which throws when the process
                    // lacks rights to HKLM.
                    RK = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", true);
                    if (RK != null)
                    {
                        Object v2 = RK.GetValue("DigitalProductId");
                        // In a 64-bit process both opens reach the same view, so this value is
                        // already present and nothing is written.
                        if (v2 == null)
                        {
                            RK.SetValue("DigitalProductId", v1);
                        }
                    }
                }

                // Runs only after the DigitalProductId step finished without throwing.
                HKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RK = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                v1 = RK.GetValue("DigitalProductId4");
                if (v1 != null)
                {
                    RK = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", true);
                    if (RK != null)
                    {
                        Object v2 = RK.GetValue("DigitalProductId4");
                        if (v2 == null)
                        {
                            RK.SetValue("DigitalProductId4", v1);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A refused write lands here too, and ExitCode 1 lets callers detect it.
                Console.Error.WriteLine(e.Message);
                Environment.ExitCode = 1;
            }
        }
    }
}
