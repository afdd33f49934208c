/*
 * Checks whether each configured web address answers over HTTP, using several worker threads that
 * share one cursor into SecurityDetective.urlList. GetData opens a dedicated log, records the list
 * and runs DoWorkWithThreads, which blocks until every worker sets its DoneEvent. Each
 * UrlCheckThread repeatedly takes the next Url from GetNextUrl and requests it. It writes
 * gotConnected and the request and response domains back into that same Url object, then reports
 * through UpdateStatus. AddXml then writes the results and closes the log, so it has to be the
 * last call that logs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using Utility;

namespace SecurityDetectiveDll
{
	#region URL
	//--------------------------------------------------------------------------------------------
	public class Url
	{
		public string location = "";
		/// <summary>
		/// Default category; AddXml writes it upper-cased.
		/// </summary>
		public string category = "EN";
		/// <summary>
		/// Set only after a response with status 200.
		/// </summary>
		public bool gotConnected = false;
		/// <summary>
		/// Both domains are filled only on a 200 response and otherwise stay empty.
		/// </summary>
		public string requestDomain = "";
		public string responseDomain = "";
	}
	#endregion

	#region URL test
	//--------------------------------------------------------------------------------------------
    static class TestUrls
    {
		/// <summary>
		/// Shared cursor into SecurityDetective.urlList; it is read and advanced only under the
		/// lock on that list and reset by GetData, so each URL is handed out once per run.
		/// </summary>
		private static int _nextIndex = 0;
		/// <summary>
		/// Workers started by DoWorkWithThreads, kept so the wait loop can join on their events and
		/// StopEverything can signal them.
		/// </summary>
		private static List<UrlCheckThread> _threadPool = new List<UrlCheckThread>();
		/// <summary>
		/// Opened in GetData and closed in AddXml; WriteToLog and the workers write to it in
		/// between.
		/// </summary>
		private static Log log;

        //--------------------------------------------------------------------------------------------
        public static void GetData()
        {
			try
			{
				// A new run starts at the top of the list with no workers.
				_nextIndex = 0; _threadPool.Clear();
				if (log != null) log.Close(); // left open by a cancelled run
				log = new Log(Directory.GetCurrentDirectory(), "securityDetectiveUrls", "log");
				log.Open();
				log.Write("Start of Log", 0, true, true);

				log.Write("URLs to Check: ", 0, true, true);
				foreach (Url url in SecurityDetective.urlList)
					log.Write("   " + url.location, 0, true, true);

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
        public static void AddXml(ref XmlDocument xmlDoc, XmlElement parentNode)
        {
			XmlElement topNode = xmlDoc.CreateElement("urls");	// Top level node
			parentNode.AppendChild(topNode);

			// Taking the lock shared with GetNextUrl and UpdateStatus keeps this loop from running
			// alongside them.
			lock (SecurityDetective.urlList)
			{
				foreach (Url url in SecurityDetective.urlList)
				{
					// Per-URL try, so an entry that fails is logged and the remaining URLs are
					// still written.
					try
					{
						XmlElement urlNode = xmlDoc.CreateElement("url");	// A url node
						topNode.AppendChild(urlNode);

						XmlElement detailNode = xmlDoc.CreateElement("location");
						urlNode.AppendChild(detailNode);
						XmlText detailText = xmlDoc.CreateTextNode(url.location);
						detailNode.AppendChild(detailText);

						detailNode = xmlDoc.CreateElement("category");
						urlNode.AppendChild(detailNode);
						detailText = xmlDoc.CreateTextNode(url.category.ToUpper());
						detailNode.AppendChild(detailText);

						detailNode = xmlDoc.CreateElement("connected");
						urlNode.AppendChild(detailNode);
						detailText = xmlDoc.CreateTextNode(url.gotConnected.ToString());
						detailNode.AppendChild(detailText);

						detailNode = xmlDoc.CreateElement("requestDomain");
						urlNode.AppendChild(detailNode);
						// An empty string replaces a domain that is null, so the element is still
						// created.
						detailText = xmlDoc.CreateTextNode(url.requestDomain ?? "");
						detailNode.AppendChild(detailText);

						detailNode = xmlDoc.CreateElement("responseDomain");
						urlNode.AppendChild(detailNode);
						detailText = xmlDoc.CreateTextNode(url.responseDomain ?? "");
						detailNode.AppendChild(detailText);
					}
					catch (Exception ex)
					{
						log.Write(ex.ToString(), 0, true, true);
					}
				}
			}
			// Closes the log opened by GetData, so this has to come after GetData and after all
			// checks.
			log.Close();
        }

        //--------------------------------------------------------------------------------------------
        public static void GetNextUrl(ref Url url)
        {
			// Clearing the reference first means the caller sees null both when collection is
			// cancelled and when the list is exhausted, which tells the worker to finish.
			url = null;

			//-------------------------------
			if (SecurityDetective.cancelCollection)
				return;

			// The read and the increment happen under one lock so two workers never receive the
			// same Url; with three URLs the cursor goes 0, 1, 2 and the fourth call yields null.
			lock (SecurityDetective.urlList)
			{
				//------------------------------------------
				if (_nextIndex < SecurityDetective.urlList.Count)
					url = SecurityDetective.urlList[_nextIndex++];
			} // End of lock
        }

		#region Threading methods
        //--------------------------------------------------------------------------------------------
        public static void DoWorkWithThreads()
        {
			log.Write("URL Threads: " + SecurityDetective.urlThreads, 0, true, true);

			// Each worker gets a one-based id; as background threads they do not keep the process
			// alive if it exits while checks are still running.
			for (int i = 0; i < SecurityDetective.urlThreads; i++)
			{
				//--------------------------------------
				UrlCheckThread urlThread = new UrlCheckThread(i + 1);
				Thread thread = new Thread(new ThreadStart(urlThread.StartThread));
				thread.IsBackground = true;
				thread.Start();
				_threadPool.Add(urlThread);
			}

			foreach (UrlCheckThread urlThread in _threadPool)
			{
				// -1 waits without a time limit; the loop ends only after every worker has set its
				// event, so GetData writes End of Log only after all checks finish.
				urlThread.DoneEvent.WaitOne(-1, false);
			}
        }
		#endregion Threading methods

        //--------------------------------------------------------------------------------------------
        public static void UpdateStatus(Url url)
        {
			// Runs SecurityDetective.UpdateUrls under the list lock, serialising it with
			// GetNextUrl and AddXml.
			lock (SecurityDetective.urlList)
			{
				SecurityDetective.UpdateUrls();
			} // End of lock
        }

        //--------------------------------------------------------------------------------------------
        public static void StopEverything()
        {
			// Only raises each worker's stop flag; workers look at it before and after their
			// request and between URLs, so a request already in flight runs on until it returns or
			// times out.
			foreach (UrlCheckThread urlThread in _threadPool)
			{
				try
				{
					urlThread.StopWork();
				}
				catch
				{
				}
			}
        }
	}
	#endregion

	#region URL Thread Class to test connections
	//--------------------------------------------------------------------------------------------
    public class UrlCheckThread
    {
        private int _threadId;
        /// <summary>
        /// The Url being checked; GetNextUrl overwrites it through the ref argument and sets it to
        /// null when nothing is left.
        /// </summary>
        private Url _urlToCheck;
        private ManualResetEvent _doneEvent;
        public ManualResetEvent DoneEvent
        {
            get { return _doneEvent; }
            set { _doneEvent = value; }
        }

		/// <summary>
		/// Set by StopWork from another thread; every read and write of it happens under
		/// lock(this).
		/// </summary>
		private bool _stopWork = false;

        //--------------------------------------------------------------------------------------------
        public UrlCheckThread(int threadId)
        {
            _threadId = threadId;
            _doneEvent = new ManualResetEvent(false);
        }

        //--------------------------------------------------------------------------------------------
        public void StartThread()
        {
			// Cleared when no URL is left or a stop was requested; the loop then breaks and
			// signals DoneEvent.
			bool loopForever = true;
			while (true)
			{
				//---------------------
				if (SecurityDetective.cancelCollection) break;
				//---------------------
				TestUrls.GetNextUrl(ref _urlToCheck);
				// Checked again after fetching, so a cancellation raised while waiting for the
				// lock skips the fetched URL.
				if (SecurityDetective.cancelCollection) break;
				
				//----------------------------------------
				if (_urlToCheck != null)
				{
					//-----------------------
					DoWork();
				}
				else
				{
					loopForever = false;
				}

				//---------------------
				lock (this)
				{
					if (_stopWork)
					{
						loopForever = false;
					}
				}
				//----------------------------
				if (!loopForever)
				{
					break;
				}

				//---------------------
				if (SecurityDetective.cancelCollection) break;
				//---------------------
				Thread.Sleep(250);
			} // End of while forever loop

            // Signals DoWorkWithThreads that this worker has run out of URLs or was stopped.
            _doneEvent.Set();
        }

        //--------------------------------------------------------------------------------------------
        public void StopWork()
        {
			lock (this)
			{
				_stopWork = true;
			}
        }

        //--------------------------------------------------------------------------------------------
        public void DoWork()
        {
			//-------------------------------------
			TestUrls.WriteToLog(_urlToCheck.location + ": Start of Check.");

			//-----------------------------------------
			try
			{
				lock (this)
				{
					if (_stopWork) return;
				}

				//----------------------------------
				HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(_urlToCheck.location);
				// urlTimeout is in seconds and Timeout in milliseconds, so a setting of 15 gives
				// 15000 ms.
				req.Timeout = SecurityDetective.urlTimeout * 1000;
				// With default HttpWebRequest settings, redirects are followed and error statuses
				// such as 404 raise a WebException; the catch below logs it and gotConnected stays
				// false.
				HttpWebResponse respUrl = (HttpWebResponse)req.GetResponse();

				lock (this)
				{
					// A stop requested during the request returns before any result is recorded or
					// reported.
					if (_stopWork) { respUrl.Close(); return; }
				}

				//-----------------------------------------
				TestUrls.WriteToLog(_urlToCheck.location + ": Response - (" + respUrl.StatusCode + ", " + respUrl.ResponseUri.Host + ").");
				if (respUrl.StatusCode == HttpStatusCode.OK) 
				{
					//--------------------------------------------
					_urlToCheck.requestDomain = GetDomainFromUrl(_urlToCheck.location);
					// ResponseUri reflects the host after any redirects, so a redirect to another
					// domain, or a proxy answering in its place, shows up as differing domains.
					_urlToCheck.responseDomain = GetDomainFromUrl(respUrl.ResponseUri.Host);
					if (_urlToCheck.requestDomain != _urlToCheck.responseDomain)
					{
						TestUrls.WriteToLog(_urlToCheck.location + ": Response not from same domain as requested (" + _urlToCheck.responseDomain + "). Must have a proxy.");
					}
					_urlToCheck.gotConnected = true;
				}
				else 
					TestUrls.WriteToLog(_urlToCheck.location + ": Failed - Response Code: " + respUrl.StatusCode);
				// Frees the connection: only two per host are open at a time.
				respUrl.Close();
			}
			catch (Exception ex)
			{
				// connection not established
				TestUrls.WriteToLog(_urlToCheck.location + ": " + ex.Message);
			}

			//-------------------------------------
			TestUrls.WriteToLog(_urlToCheck.location + ": End of Check (" + _urlToCheck.gotConnected + ").");

			//----------------------------------------
			TestUrls.UpdateStatus(_urlToCheck);

			//----------------------------------------
			GC.Collect();
        }

        //--------------------------------------------------------------------------------------------
        public string GetDomainFromUrl(string url)
        {
			string domain = "";
			try
			{
				if (string.IsNullOrEmpty(url)) return "";
				//-------------------------------------------
				url = url.ToLower();

				//-------------------------------------------
				if (url.StartsWith("http://"))
					url = url.Replace("http://", "");
				else if (url.StartsWith("https://"))
					url = url.Replace("https://", "");

				// The path is cut off so only the host is split into labels.
				if (url.IndexOf("/") != -1)
					url = MyUtility.GetStringBefore(url, "/");
				if (url.IndexOf(":") != -1)
					url = MyUtility.GetStringBefore(url, ":");

				string[] urlParts = url.Split(new char[] { '.' });

				if (urlParts.Length < 3)
					return url;

				domain = urlParts[urlParts.Length - 2] + "." + urlParts[urlParts.Length - 1];
			}
			catch
			{
			}
			// On any exception the initial empty string is returned.
			return domain;
        }
    }
	#endregion
}
