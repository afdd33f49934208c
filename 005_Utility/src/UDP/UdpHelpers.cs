/*
 * Sends ASCII text as a single UDP datagram, either as a broadcast or to a named host, each time
 * from a newly bound local port that is closed after sending. Errors come back as the returned
 * message text, and empty text means the send went out.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace Utility.UDP
{
  public static class UdpHelpers {

    /// <summary>
    /// Tries ports upward from startPort, wrapping to 2000 above 65000 and pausing 250 ms after
    /// each failed bind; it does not return until a port binds.
    /// </summary>
    public static UdpClient GetRandomUdpPort(int startPort)
    {
      while(true) {
        try {
          if(startPort > 65000) startPort = 2000;
          UdpClient ret = new UdpClient(startPort);
          return ret;
        }
        catch { }
        startPort++;
        Thread.Sleep(250);
      }
    }

    public static string UdpSend(int port, string msg) {
      string retVal = "";
      try {
        UdpClient uClient = Utility.UDP.UdpHelpers.GetRandomUdpPort(3000);

        try {
          IPEndPoint broadcastEndPoint = new IPEndPoint(IPAddress.Parse("255.255.255.255"), port);
          byte[] sendbuf = Encoding.ASCII.GetBytes(msg);
          uClient.Send(sendbuf, sendbuf.Length, broadcastEndPoint);
        }
        catch(Exception e1) {
          retVal = e1.Message;
        }
        uClient.Close();
      }
      catch(Exception e) {
        retVal = e.Message;
      }
      return retVal;
    }

    public static string UdpSendToHostname(int port, string msg, string hostnameOrIp)
    {
      string retVal = "";
      try
      {
        UdpClient uClient = Utility.UDP.UdpHelpers.GetRandomUdpPort(3000);

        try
        {
          byte[] sendbuf = Encoding.ASCII.GetBytes(msg);
          // This Send overload takes the hostname or IP text and port directly, with no
          // IPEndPoint.
          uClient.Send(sendbuf, sendbuf.Length, hostnameOrIp, port);
        }
        catch (Exception e1)
        {
          retVal = e1.Message;
        }
        uClient.Close();
      }
      catch (Exception e)
      {
        retVal = e.Message;
      }
      return retVal;
    }


  }

}
