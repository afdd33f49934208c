/*
 * Tests whether outbound TCP and UDP ports reach an external echo server; a port counts as open
 * only if the server sends back exactly the message that was sent. GetData opens a dedicated log
 * and runs DoWorkWithThreads, which queues each configured port as a string such as "443 / TCP".
 * It then starts PortCheckThread workers that pull entries through GetNextPort, and waits for all
 * of them. Workers record outcomes through UpdateStatus into four static lists. AddXml later
 * renders those lists as comma-separated text and closes the log, so it must come last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Xml;
using System.Threading;
using System.Security.Cryptography;
using Utility;

namespace SecurityDetectiveDll
{
	#region port test
	//--------------------------------------------------------------------------------------------
	static class TestOutboundPorts
	{
		/// <summary>
		/// Work queue of port and protocol strings; it is also the lock object guarding the cursor
		/// and the four result lists.
		/// </summary>
		private static List<string> _portsToCheck = new List<string>();
		/// <summary>
		/// Index of the next queue entry to hand out; changed only under the _portsToCheck lock.
		/// </summary>
		private static int _nextIndex = 0;
		/// <summary>
		/// The result lists fill in completion order, so with several workers the order need not
		/// match the configured list.
		/// </summary>
		private static List<int> tcpPortsConnected = new List<int>();
		private static List<int> tcpPortsNotConnected = new List<int>();
		private static List<int> udpPortsConnected = new List<int>();
		private static List<int> udpPortsNotConnected = new List<int>();

		private static List<PortCheckThread> _threadPool = new List<PortCheckThread>();

		/// <summary>
		/// Opened by GetData and closed by AddXml; every check writes here.
		/// </summary>
		private static Log log;

		//--------------------------------------------------------------------------------------------
		public static void GetData()
		{
			try
			{
				// A new run starts with an empty queue, cursor, worker pool and results.
				_portsToCheck.Clear(); _nextIndex = 0; _threadPool.Clear();
				tcpPortsConnected.Clear(); tcpPortsNotConnected.Clear(); udpPortsConnected.Clear(); udpPortsNotConnected.Clear();
				if (log != null) log.Close(); // left open by a cancelled run
				log = new Log(Directory.GetCurrentDirectory(), "securityDetectivePorts", "log");
				log.Open();
				log.Write("Start of Log", 0, true, true);
				log.Write("External Server: " + SecurityDetective.externalServer, 0, true, true);

				log.Write("TCP Ports to Check: ", 0, true, true);
				foreach (int port in SecurityDetective.outboundTcpList)
					log.Write("   " + port, 0, true, true);

				log.Write("UDP Ports to Check: ", 0, true, true);
				foreach (int port in SecurityDetective.outboundUdpList)
					log.Write("   " + port, 0, true, true);

				DoWorkWithThreads();

				log.Write("End of Log", 0, true, true);
			}
			catch (Exception ex)
			{
				log.Write("EXCEPTION: " + ex.ToString(), 0, true, true);
			}
		}

		//--------------------------------------------------------------------------------------------
		public static void WriteToLog(string msg)
		{
			log.Write(msg, 0, true, true);
		}

		//--------------------------------------------------------------------------------------------
		public static bool CheckTcpPort(string server, int port, string message)
		{
			bool connected = false;
			log.Write(port + " / TCP: Connecting...", 0, true, true);

			try
			{
				// Set up a TCP connection, send the message to the server and read the echo back
				using (TcpClient client = new TcpClient())
				{
					// Connects asynchronously so the wait below can limit the attempt to
					// outboundPortTimeout seconds.
					IAsyncResult ar = client.BeginConnect(server, port, null, null);
					WaitHandle wh = ar.AsyncWaitHandle;
					try
					{
						// false means the timeout passed first, e.g. after five seconds for a
						// setting of 5; closing the client abandons the pending connect.
						if (!ar.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(SecurityDetective.outboundPortTimeout), false))
						{
							client.Close();
							log.Write(port + " / TCP: TIMED OUT", 0, true, true);
						}
						else
						{
							// The handle is also signalled when a connect fails, so Connected is
							// what tells success from refusal.
							if (client.Connected)
							{
								//-----------------------------------------
								client.ReceiveTimeout = 30000;
								client.SendTimeout = 30000;

								//-----------------------------------------
								log.Write(port + " / TCP: Sending data...", 0, true, true);
								byte[] Sender_data = Encoding.ASCII.GetBytes(message);
								NetworkStream networkstream = client.GetStream();
								networkstream.Write(Sender_data, 0, Sender_data.Length);

								//-----------------------------------------
								log.Write(port + " / TCP: Receiving data...", 0, true, true);
								Sender_data = new byte[256];
								string data = string.Empty;
								// A single Read of at most 256 bytes: the echo counts only if it
								// arrives whole in that read, so a message longer than 256 bytes
								// never matches.
								int i = networkstream.Read(Sender_data, 0, Sender_data.Length);
								data = Encoding.ASCII.GetString(Sender_data, 0, i);

								//-----------------------------------------
								networkstream.Close();
								client.Close();

								// Requires an exact string match; any other reply is reported as
								// not connected.
								if (data == message)
								{
									log.Write(port + " / TCP: Is Connected", 0, true, true);
									connected = true;
								}
								else
									log.Write(port + " / TCP: NOT Connected", 0, true, true);
							}
							else
							{
								log.Write(port + " / TCP: FAILED TO CONNECT", 0, true, true);
							}
						}
					}
					catch (Exception ex)
					{
						log.Write(port + " / TCP: EXCEPTION 1 - " + ex.Message, 0, true, true);
					}
					finally
					{
						// Frees the wait handle whichever branch ran.
						wh.Close();
					}
					try
					{
						// Completes the asynchronous connect; after a timeout or failure this
						// throws, which is ignored because the result is already decided.
						client.EndConnect(ar);
					}
					catch
					{
					}
				}
			}
			catch (Exception ex)
			{
				log.Write(port + " / TCP: EXCEPTION 2 - " + ex.Message, 0, true, true);
			}
			return connected;
		}

		//--------------------------------------------------------------------------------------------
		public static void AddXml(ref XmlDocument xmlDoc, XmlElement parentNode)
		{
			try
			{
				XmlElement topNode = xmlDoc.CreateElement("outboundPorts");	// Top level node
				parentNode.AppendChild(topNode);

				XmlElement systemNode = xmlDoc.CreateElement("externalServer");
				topNode.AppendChild(systemNode);
				XmlText systemText = xmlDoc.CreateTextNode(SecurityDetective.externalServer);
				systemNode.AppendChild(systemText);

				// Each list becomes text such as "80, 443"; an empty list gives an empty element.
				List<string> tmpStringList = tcpPortsConnected.ConvertAll<string>(delegate(int i) { return i.ToString(); });
				string portsAsCsv = string.Join(", ", tmpStringList.ToArray());
				systemNode = xmlDoc.CreateElement("tcpPortsConnected");
				topNode.AppendChild(systemNode);
				systemText = xmlDoc.CreateTextNode(portsAsCsv);
				systemNode.AppendChild(systemText);

				tmpStringList = tcpPortsNotConnected.ConvertAll<string>(delegate(int i) { return i.ToString(); });
				portsAsCsv = string.Join(", ", tmpStringList.ToArray());
				systemNode = xmlDoc.CreateElement("tcpPortsNotConnected");
				topNode.AppendChild(systemNode);
				systemText = xmlDoc.CreateTextNode(portsAsCsv);
				systemNode.AppendChild(systemText);

				tmpStringList = udpPortsConnected.ConvertAll<string>(delegate(int i) { return i.ToString(); });
				portsAsCsv = string.Join(", ", tmpStringList.ToArray());
				systemNode = xmlDoc.CreateElement("udpPortsConnected");
				topNode.AppendChild(systemNode);
				systemText = xmlDoc.CreateTextNode(portsAsCsv);
				systemNode.AppendChild(systemText);

				tmpStringList = udpPortsNotConnected.ConvertAll<string>(delegate(int i) { return i.ToString(); });
				portsAsCsv = string.Join(", ", tmpStringList.ToArray());
				systemNode = xmlDoc.CreateElement("udpPortsNotConnected");
				topNode.AppendChild(systemNode);
				systemText = xmlDoc.CreateTextNode(portsAsCsv);
				systemNode.AppendChild(systemText);
			}
			catch (Exception ex)
			{
				log.Write(ex.ToString(), 0, true, true);
			}
			// Runs outside the try, so the log is closed even when building the XML failed.
			log.Close();
		}

		//--------------------------------------------------------------------------------------------
		public static bool CheckUdpPort(string server, int port, string message)
		{
			bool connected = false;
			log.Write(port + " / UDP: Sending packet...", 0, true, true);

			try
			{
				byte[] bytes = new byte[1024];
				// The destination is the server's first IPv4 address; an IP address literal is
				// returned as it is.
				IPAddress sendAddr = Array.Find(Dns.GetHostAddresses(server), a => a.AddressFamily == AddressFamily.InterNetwork);

				// UDP Connection
				// Refer to http://msdn.microsoft.com/en-us/library/system.net.sockets.udpclient.aspx 
				IPEndPoint netEndpoint = new IPEndPoint(sendAddr, port);
				using (Socket netSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
				{
					// Configure the response timeout period
					int orgReceiveTimeout = (int)netSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout);
					// Converts seconds to milliseconds, e.g. 5 gives 5000; without this limit
					// ReceiveFrom could wait indefinitely, because UDP reports no delivery
					// failure.
					netSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, SecurityDetective.outboundPortTimeout * 1000);
					orgReceiveTimeout = (int)netSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout);

					// Send the message
					bytes = Encoding.ASCII.GetBytes(message);
					// Sending succeeds whether or not the datagram arrives, so only the echo below
					// shows that the port is open.
					netSocket.SendTo(bytes, bytes.Length, SocketFlags.None, netEndpoint);

					// Receive a response back from the server
					// Reference: http://msdn.microsoft.com/en-us/library/system.net.sockets.socket.receive.aspx
					IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
					EndPoint tmpEndpoint = (EndPoint)endPoint;

					bytes = new byte[1024];
					// When nothing comes back in time, this throws a SocketException, which the
					// catch logs, and the result stays false.
					int amtReceived = netSocket.ReceiveFrom(bytes, ref tmpEndpoint);
					string data = Encoding.ASCII.GetString(bytes, 0, amtReceived);

					if (data == message)
					{
						log.Write(port + " / UDP: Is Connected", 0, true, true);
						connected = true;
					}
					else
						log.Write(port + " / UDP: Bad Data - " + data, 0, true, true);
				}
			}
			catch (Exception ex)
			{
				log.Write(port + " / UDP: EXCEPTION - " + ex.Message, 0, true, true);
			}
			return connected;
		}

		//--------------------------------------------------------------------------------------------
		public static void GetNextPort(ref string port)
		{
			// An empty string, not null, marks cancellation or an exhausted queue.
			port = "";

			//-------------------------------
			if (SecurityDetective.cancelCollection)
				return;

			lock (_portsToCheck)
			{
				//------------------------------------------
				if (_nextIndex < _portsToCheck.Count)
					port = _portsToCheck[_nextIndex++];
			} // End of lock
		}

		#region Threading methods
		//--------------------------------------------------------------------------------------------
		public static void DoWorkWithThreads()
		{
			log.Write("Port Threads: " + SecurityDetective.portThreads, 0, true, true);

			//---------Add all of the ports to check to the queue -------------
			foreach (int port in SecurityDetective.outboundTcpList)
			{
				string portEntry = port + " / TCP";
				if (!_portsToCheck.Contains(portEntry))
					_portsToCheck.Add(portEntry);
			}

			foreach (int port in SecurityDetective.outboundUdpList)
			{
				string portEntry = port + " / UDP";
				if (!_portsToCheck.Contains(portEntry))
					_portsToCheck.Add(portEntry);
			}

			//--------------------------------
			for (int i = 0; i < SecurityDetective.portThreads; i++)
			{
				//--------------------------------------
				PortCheckThread portThread = new PortCheckThread(i + 1);
				Thread thread = new Thread(new ThreadStart(portThread.StartThread));
				portThread.mtThread = thread;
				thread.IsBackground = true;
				thread.Start();
				_threadPool.Add(portThread);
			}

			foreach (PortCheckThread portThread in _threadPool)
			{
				// Waits without a limit on each worker's event in turn, so the method returns only
				// when all of them have finished.
				portThread.DoneEvent.WaitOne(-1, false);
			}
		}
		#endregion Threading methods

		//--------------------------------------------------------------------------------------------
		public static void UpdateStatus(int port, string protocol, bool isConnected)
		{
			lock (_portsToCheck)
			{
				// The protocol match ignores case, and any value other than TCP is filed under
				// UDP.
				if (protocol.ToUpper() == "TCP")
				{
					if (isConnected)
						tcpPortsConnected.Add(port);
					else
						tcpPortsNotConnected.Add(port);
				}
				else
				{
					if (isConnected)
						udpPortsConnected.Add(port);
					else
						udpPortsNotConnected.Add(port);
				}

				//-------------------------------
				SecurityDetective.UpdatePorts();
			} // End of lock
		}

		//--------------------------------------------------------------------------------------------
		public static void StopEverything()
		{
			// Only sets each worker's stop flag; an exception from one worker is ignored so the
			// rest are still signalled.
			foreach (PortCheckThread portThread in _threadPool)
			{
				try
				{
					portThread.StopWork();
				}
				catch
				{
				}
			}
		}
	}
	#endregion
}
