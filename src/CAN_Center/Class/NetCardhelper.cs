using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Windows.Forms;


namespace CAN_Center.Class
{
    class NetCardhelper
    {

        /// <summary>
        /// Returns the first IPv4 address of an Ethernet adapter whose description contains the
        /// text below, or SaveCon.ini's [NetCAN] LocalIP (192.168.100.150 by default) when none
        /// matches. If several adapters match, the last one checked wins.
        /// </summary>
        public string GetLocalIP()
        {
            string ip = new ini().GetValString("NetCAN", "LocalIP", "192.168.100.150", Application.StartupPath + "\\SaveCon.ini");
            NetworkInterface[] card = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in card)
            {
                if (ni.NetworkInterfaceType.Equals(NetworkInterfaceType.Ethernet))
                {
                    IPInterfaceProperties ipip = ni.GetIPProperties();

                  
                    // Contains compares ordinally, so the case must match.
                    if (ni.Description.Contains("USB Ethernet/RNDIS Gadget"))
                    {
                        UnicastIPAddressInformationCollection ipCollection = ipip.UnicastAddresses;
                        foreach (UnicastIPAddressInformation ipadd in ipCollection)
                        {

                            if (ipadd.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                Console.WriteLine(ipadd.Address.ToString());
                                ip = ipadd.Address.ToString();
                                break;
                            }

                        }
                    }  
                }
               
            }

            return ip;
        }

    }
}
