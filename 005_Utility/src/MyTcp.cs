/*
 * Sends and receives framed messages over a TcpClient. Each frame is a 2-character ASCII command,
 * then a 4-byte length from BitConverter in host byte order, then that many payload bytes.
 * SendCommand and SendFile write frames, and ReadCommand and ReadFile read them, both pulling the
 * 6-byte header through ReadBytes before the body. Failures set errBuf to an exception or protocol
 * message instead of throwing, and success leaves it empty, so callers check errBuf after each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.IO;

namespace Utility
{
  public static class MyTcp
  {
    public static ASCIIEncoding encoder = new ASCIIEncoding();

    /// <summary>
    /// Keeps reading until bufLen bytes arrive or Read returns 0 when the peer closes; the returned
    /// array is always bufLen long, and only the first bytesRead entries hold data.
    /// </summary>
    public static byte[] ReadBytes(TcpClient tcpClient, int bufLen, ref int bytesRead, ref string errBuf)
    {
      byte[] resBuf = new byte[bufLen];
      try
      {
        errBuf = "";

        NetworkStream serverStream = tcpClient.GetStream();

        bytesRead = 0;
        while (true)
        {
          int bytes = serverStream.Read(resBuf, bytesRead, bufLen - bytesRead);

          bytesRead = bytesRead + bytes;

          if (bytes == 0 || bytesRead == bufLen)
          {
            break;
          }
        }
      }
      catch (Exception e)
      {
        errBuf = e.Message;
      }

      return resBuf;
    }

    // reads up to count bytes, growing the result only as data actually arrives
    private static byte[] ReadBytesAsReceived(TcpClient tcpClient, int count, ref int bytesRead, ref string errBuf)
    {
      MemoryStream ms = new MemoryStream();
      byte[] chunk = new byte[Math.Min(count, 8192)];
      try
      {
        errBuf = "";

        NetworkStream serverStream = tcpClient.GetStream();

        bytesRead = 0;
        while (bytesRead < count)
        {
          // Each read stops at the remaining count, so bytes of a following frame stay on the
          // stream, and the chunk is capped at 8192 bytes.
          int bytes = serverStream.Read(chunk, 0, Math.Min(chunk.Length, count - bytesRead));
          if (bytes == 0)
          {
            break;
          }
          ms.Write(chunk, 0, bytes);
          bytesRead = bytesRead + bytes;
        }
      }
      catch (Exception e)
      {
        errBuf = e.Message;
      }

      return ms.ToArray();
    }

    /// <summary>
    /// Decodes only the bytesRead bytes actually received, not the whole buffer; the ASCII encoder
    /// turns non-ASCII bytes into '?'.
    /// </summary>
    public static string ReadString(TcpClient tcpClient, int bufLen, ref int bytesRead, ref string errBuf)
    {
      byte[] resBuf = ReadBytes(tcpClient, bufLen, ref bytesRead, ref errBuf);

      return encoder.GetString(resBuf, 0, bytesRead);

    }


    public static void SendString(TcpClient tcpClient, string sendBuf, ref string errBuf)  
    {
      try
      {
        errBuf = "";
        byte[] cmdBytes = Utility.MyTcp.GetBytesFromString(sendBuf);

        SendBytes(tcpClient, cmdBytes, ref errBuf);

      }
      catch (Exception e)
      {
        errBuf = e.Message;
      }

    }

    public static void SendBytes(TcpClient tcpClient, byte[] sendBytes, ref string errBuf)
    {
      SendBytes(tcpClient, sendBytes, sendBytes.Length, ref errBuf);
    }

    public static void SendBytes(TcpClient tcpClient, byte[] sendBytes, int sendCount, ref string errBuf) {
      try {
        errBuf = "";

        NetworkStream serverStream = tcpClient.GetStream();

        serverStream.Write(sendBytes, 0, sendCount);
        serverStream.Flush();
      }
      catch(Exception e) {
        errBuf = e.Message;
      }
    }


    // send a string as a command
    public static void SendCommand(TcpClient tcpClient, string cmd, string cmdData, ref string errBuf)
    {
      try
      {
        errBuf = "";
        byte[] cmdBytes = Utility.MyTcp.GetBytesFromString(cmdData);
        SendCommand(tcpClient, cmd, cmdBytes, ref errBuf);
      }
      catch (Exception e)
      {
        errBuf = e.Message;
      }
    }

    // send a byte array as a command
    public static void SendCommand(TcpClient tcpClient, string cmd, byte[] sendBytes, ref string errBuf)
    {
      try
      {
        // The header reserves exactly two bytes for cmd, so any other length is rejected before
        // anything is sent.
        if (cmd.Length != 2)
        {
          errBuf = "Cmd must be 2 characters long.";
          return;
        }

        int sendLen = 0;
        // A null payload is sent as length 0 with no body.
        if (sendBytes != null) sendLen = sendBytes.Length;

        byte[] cmdBytes = Utility.MyTcp.GetBytesFromString(cmd);
        byte[] sendLenBytes = BitConverter.GetBytes(sendLen);

        // Example: cmd "OK" with 3 data bytes gives a 9-byte frame: 'O', 'K', the length bytes 03
        // 00 00 00 on a little-endian host, then the data at offset 6.
        byte[] command = new byte[2 + 4 + sendLen];

        cmdBytes.CopyTo(command, 0);

        sendLenBytes.CopyTo(command, 2);

        if (sendBytes != null && sendBytes.Length > 0) sendBytes.CopyTo(command, 6);

        SendBytes(tcpClient, command, ref errBuf);
      }
      catch (Exception e)
      {
        errBuf = e.Message;
      }
    }

    // read the issued command and data in byte[] format
    public static void ReadCommand(TcpClient tcpClient, ref string cmd, ref byte[] cmdBytes, ref string errBuf)
    {
      try
      {
        int bytesRead = 0;
        byte[] cmdLenBytes = ReadBytes(tcpClient, 6, ref bytesRead, ref errBuf);

        // ReadBytes has already cleared or set errBuf, so a nonempty value here means the read
        // threw.
        if (errBuf != "") return;

        // Fewer than six bytes means the stream ended before a full header arrived.
        if (bytesRead != 6)
        {
          errBuf = "Failed to read command header.";
          return;
        }

        cmd = System.Text.Encoding.ASCII.GetString(cmdLenBytes, 0, 2);

        int cmdLen = BitConverter.ToInt32(cmdLenBytes, 2);
        bytesRead = 0;
        // A zero or negative length yields an empty array, and a negative one then fails the
        // bytesRead check below.
        if (cmdLen > 0) cmdBytes = ReadBytesAsReceived(tcpClient, cmdLen, ref bytesRead, ref errBuf);
        else cmdBytes = new byte[0];

        // A bytesRead short of cmdLen means the connection closed mid-payload; cmdBytes still
        // holds what arrived.
        if (bytesRead != cmdLen) errBuf = "Full cmd data not read.";
        return;

      }
      catch (Exception e)
      {
        errBuf = e.Message;
      }
    }

    public static void ReadFile(TcpClient tcpClient, string filename, int chunkSize, ref string errBuf)
    {
      try
      {
        int bytesRead = 0;
        // The header's command characters are not used here; only the length at offset 2 matters.
        byte[] cmdLenBytes = ReadBytes(tcpClient, 6, ref bytesRead, ref errBuf);

        if (errBuf != "") return;
        if (bytesRead != 6)
        {
          errBuf = "Failed to read command header.";
          return;
        }
        bytesRead = 0;

        int cmdLen = BitConverter.ToInt32(cmdLenBytes, 2);
        // For a zero or negative length the else branch only creates an empty file, and a negative
        // length is then reported as not fully downloaded.
        if (cmdLen > 0)
        {

          byte[] buf = new byte[chunkSize];
          // FileMode.Create replaces any existing file, so an interrupted transfer leaves only the
          // bytes written so far.
          FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite);
          NetworkStream serverStream = tcpClient.GetStream();

          bytesRead = 0;
          int remaining = cmdLen;
          int bytesToRead = 0;

          while(true)
          {
            // Capping each read at the remaining byte count keeps the loop from consuming data
            // that follows the file on the stream.
            bytesToRead = Math.Min(remaining, chunkSize);
            int bytes = serverStream.Read(buf, 0, bytesToRead);

            if(bytes != 0) fs.Write(buf, 0, bytes);

            bytesRead = bytesRead + bytes;
            remaining = cmdLen - bytesRead;

            if (bytes == 0 || bytesRead == cmdLen)
            {
              break;
            }
          }
          
          fs.Close();

        }
        else File.Create(filename).Close();

        if (bytesRead != cmdLen)
        {
          errBuf = "Full file not downloaded.";
        }


      }
      catch (Exception e)
      {
        errBuf = e.Message;
      }
    }

    public static void SendFile(TcpClient tcpClient, string cmd, int chunkSize, string filename, ref string errBuf) {
      try {
        errBuf = "";
        // A missing file is reported before any header is written, so nothing reaches the peer.
        if (!File.Exists(filename)) {
          errBuf = "File does not exist: " + filename;
          return;
        }

        byte[] buf = new byte[chunkSize];

        FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

        long totalBytes = fs.Length;

        byte[] cmdBytes = Utility.MyTcp.GetBytesFromString(cmd);
        byte[] sendLenBytes = BitConverter.GetBytes((int)totalBytes);

        byte[] command = new byte[2 + 4];

        cmdBytes.CopyTo(command, 0);

        sendLenBytes.CopyTo(command, 2);

        // If the header fails to send, the file is closed and no body is attempted.
        SendBytes(tcpClient, command, ref errBuf);
        if (errBuf != "") {
          fs.Close();
          return;
        }


        int totalSent = 0;
        while (true) {
          // Each read fills buf from its start, since totalSent stays 0, and the chunk is sent
          // before the next read.
          int bytes = fs.Read(buf, totalSent, chunkSize);

          if (bytes != 0) SendBytes(tcpClient, buf, bytes, ref errBuf);

          // The loop ends at end of file, or right after a single read returned the entire file.
          if (bytes == 0 || bytes == totalBytes) {
            break;
          }
        }

        fs.Close();

      }
      catch (Exception e) {
        errBuf = e.Message;
      }

    }

    public static string GetStringFromBytes(byte[] bytes) {
      return encoder.GetString(bytes, 0, bytes.Length);
    }

    public static byte[] GetBytesFromString(string str){
      return encoder.GetBytes(str);
    }

  }

}
