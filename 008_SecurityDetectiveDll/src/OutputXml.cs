/*
 * Builds the security report as XML and packages it. DoOutput writes a skeleton file holding only
 * a declaration and an empty Root element. DoOutputMain loads that file and adds run metadata, run
 * options, each enabled detection section and, optionally, the text logs. It then serializes the
 * document through CustomXmlWriter, encrypts or base64-encodes the result into a .sdf file, and
 * copies that file, or a zip of it, into the output directory. If the UTF-8 pass throws, DoOutput
 * runs the whole pass again with a UTF-16 skeleton. DoOutputForWifi and DoOutputMainWifi repeat
 * this flow for the wifi report, using their own progress log.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

namespace SecurityDetectiveDll
{
	public static class OutputXml
	{
		/// <summary>
		/// Progress log writer shared by the four-argument NdfLog overload, which the detection
		/// classes also call. DoOutput opens it in the current directory and closes it at the end.
		/// While it is null, log lines are silently dropped.
		/// </summary>
		private static TextWriter ndfTw=null;
		/// <summary>
		/// Progress log writer used only by the wifi path, which passes it explicitly to the
		/// five-argument NdfLog overload.
		/// </summary>
		private static TextWriter ndfTwWifi=null;

		/// <summary>
		/// XmlTextWriter that removes, from every text value, any characters the UTF-8 encoder
		/// cannot encode before writing them.
		/// </summary>
		public class CustomXmlWriter : XmlTextWriter
		{
			// Inheriting all the constructors
			public CustomXmlWriter(TextWriter writer): base(writer) {}
			public CustomXmlWriter(Stream stream, Encoding encoding): base(stream,encoding) {}
			public CustomXmlWriter(string file, Encoding encoding) : base(file, encoding) {}
		
			/// <summary>
			/// Round-trips the text through UTF-8 with empty replacement fallbacks, so unencodable
			/// characters disappear instead of being substituted. For example, "a" followed by a
			/// lone high surrogate and then "b" becomes "ab". Control characters are valid UTF-8
			/// and pass through unchanged.
			/// </summary>
			public override void WriteString(string text)
			{
				// A new encoding object is built on every call; the empty
				// EncoderReplacementFallback is what makes bad characters vanish rather than
				// become "?".
				Encoding utf8Strict = Encoding.GetEncoding("UTF-8", new EncoderReplacementFallback(""), new DecoderReplacementFallback(""));
				byte[] bytes = utf8Strict.GetBytes(text);
				string returnvalue = utf8Strict.GetString(bytes);

				base.WriteString(returnvalue);
			}

		}
		/// <summary>
		/// outbase is the base name for every output file, all created relative to the current
		/// directory. outdir is the destination for the final copy, and logfile is one extra log to
		/// embed. All exceptions are caught here, so callers never see a failure.
		/// </summary>
		public static void DoOutput(string outdir,string outbase,string logfile)
		{
			ndfTw = new StreamWriter("securityDetectiveGeneration.txt");
			try
			{
				NdfLog("Start",0,true,true);
				NdfLog("Outbase: "+outbase,0,true,true);
				NdfLog("CWD: "+Directory.GetCurrentDirectory(),0,true,true);
				string xmlFile=outbase+".sdf.xml";
				// Close finishes the open Root element, so the file holds a well-formed empty
				// document that DoOutputMain can Load.
				XmlTextWriter writer = new XmlTextWriter(xmlFile,Encoding.UTF8);
				writer.Formatting=Formatting.Indented;
				writer.WriteProcessingInstruction("xml","version='1.0' encoding='UTF-8'");
				writer.WriteStartElement("Root");
				writer.Close();
				// worked becomes true only if DoOutputMain returns without throwing; any exception
				// triggers the UTF-16 retry below.
				bool worked=false;
				try
				{
					DoOutputMain(outdir,outbase,logfile,xmlFile);
					worked=true;
				} catch(Exception erx)
				{
					// The exception text from the first attempt is kept under the name
					// utf8-error.txt; the retry still runs afterwards.
					Utility.MyUtility.QuickLog(erx.ToString(),".","utf8-error.txt");
				}
				if(worked==false)
				{
					try
					{
						// The retry uses the name outbase.xml instead of outbase.sdf.xml. The .sdf
						// output of the retry is recreated and overwrites anything the failed
						// attempt left behind.
						xmlFile=outbase+".xml";
						writer = new XmlTextWriter(xmlFile,Encoding.Unicode);
						writer.Formatting=Formatting.Indented;
						writer.WriteProcessingInstruction("xml","version='1.0' encoding='UTF-16'");
						writer.WriteStartElement("Root");
						writer.Close();
						DoOutputMain(outdir,outbase,logfile,xmlFile);
					} catch(Exception erx)
					{
						Utility.MyUtility.QuickLog(erx.ToString(),".","utf16-error.txt");
					}
				}
				NdfLog("End",0,true,true);
			} catch(Exception ex)
			{
				NdfLog(ex.ToString(),0,true,true);
			}
			// Always reached, because both inner attempts and the outer block catch everything.
			// After Close, later NdfLog calls on this writer throw, and the exception is
			// swallowed.
			ndfTw.Flush();
			ndfTw.Close();

		}
		/// <summary>
		/// Builds the line as indent spaces followed by s. When requested, it prefixes
		/// DateTime.Now.ToString() and ": ". For example, indent 2, s "x" and timestamp true give
		/// "&lt;now&gt;:   x". Any write error is swallowed.
		/// </summary>
		public static void NdfLog(string s,int indent,bool withNewline,bool withTimestamp)
		{
			try
			{
				if(ndfTw==null)return;
				string finalS="";
				// indentation
				for(int i=0;i<indent;i++)finalS+=" ";
				finalS+=s;

				// prepend timestamp
				if(withTimestamp)s=System.DateTime.Now.ToString()+": "+finalS;
				else s=finalS;
		
				// add newline?
				if(withNewline)ndfTw.WriteLine(s);
				else ndfTw.Write(s);

				// Flushing after every line keeps the log complete up to the last checkpoint if
				// the process dies later.
				ndfTw.Flush();
			}catch(Exception)
            {

            }
		}
		/// <summary>
		/// Same formatting as the four-argument overload, but writes to the given writer; a null
		/// writer is ignored.
		/// </summary>
		public static void NdfLog(string s,int indent,bool withNewline,bool withTimestamp,TextWriter tw)
		{
			try
			{
				if(tw==null)return;
				string finalS="";
				// indentation
				for(int i=0;i<indent;i++)finalS+=" ";
				finalS+=s;

				// prepend timestamp
				if(withTimestamp)s=System.DateTime.Now.ToString()+": "+finalS;
				else s=finalS;
		
				// add newline?
				if(withNewline)tw.WriteLine(s);
				else tw.Write(s);

				tw.Flush();
			}catch(Exception)
            {

            }
		}
		/// <summary>
		/// Order matters: the skeleton must already exist at xmlFile. Metadata goes first, then the
		/// sections, then the logs, then serialization, and packaging comes last. The numbered
		/// Checkpoint lines show in the progress log how far the run got before an exception
		/// escaped to DoOutput.
		/// </summary>
		public static void DoOutputMain(string outdir,string outbase, string logfile, string xmlFile)
		{
			NdfLog("Checkpoint: Start Main",0,true,true);

			XmlDocument xmlDoc = new XmlDocument();
			// Throws if the skeleton is missing or unreadable; DoOutput treats that like any other
			// failure.
			xmlDoc.Load(xmlFile);
			NdfLog("Checkpoint: Main 1",0,true,true);

			XmlNode docElement = xmlDoc.DocumentElement;

			XmlElement parent = xmlDoc.CreateElement("SecurityDetective");
			docElement.AppendChild(parent);

			XmlElement e = xmlDoc.CreateElement("Dll_Version");
			parent.AppendChild(e);
			XmlText tn = xmlDoc.CreateTextNode(SecurityDetective.version);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("protocol");
			parent.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.protocol);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("Run_date");
			parent.AppendChild(e);
			tn = xmlDoc.CreateTextNode(System.DateTime.Now.ToString());
			e.AppendChild(tn);

			// guid is appended directly under Root, as a sibling of the SecurityDetective element,
			// not inside it; wrapItUp below is placed the same way.
			e = xmlDoc.CreateElement("guid");
			docElement.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.guid);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("culture");
			parent.AppendChild(e);
			tn = xmlDoc.CreateTextNode(CultureInfo.CurrentCulture.Name);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("comment");
			parent.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.runDescription);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("wrapItUp");
			docElement.AppendChild(e);
			// String concatenation renders the bool as "True" or "False", unlike run-options,
			// which use "yes" and "no".
			tn = xmlDoc.CreateTextNode(""+SecurityDetective.wrapItUp);
			e.AppendChild(tn);

			XmlElement person = xmlDoc.CreateElement("ran-as");
			parent.AppendChild(person);

			e = xmlDoc.CreateElement("username");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(Environment.UserName);
			e.AppendChild(tn);
	
			e = xmlDoc.CreateElement("userdomain");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(Environment.UserDomainName);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("machine");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(Environment.MachineName);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("ipaddresses");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.ipaddresses);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("os");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.os);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("identity");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.fullIdentity);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("hasAdminRights");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.hasAdminRights.ToString());
			e.AppendChild(tn);

			XmlElement options = xmlDoc.CreateElement("run-options");
			parent.AppendChild(options);

			// Records every option flag, whether or not the matching section runs. The wifi flag
			// is listed here, but the wifi section itself is added only by DoOutputMainWifi.
			AddYesNo(xmlDoc,options,"nolog",SecurityDetective.nolog);
			AddYesNo(xmlDoc,options,"testports",SecurityDetective.testPorts);
			AddYesNo(xmlDoc,options,"testurls",SecurityDetective.testUrls);
			AddYesNo(xmlDoc,options,"policies",SecurityDetective.policies);
			AddYesNo(xmlDoc,options,"screensaver",SecurityDetective.screensaver);
			AddYesNo(xmlDoc,options,"usb",SecurityDetective.usb);
			AddYesNo(xmlDoc,options,"wifi",SecurityDetective.wifi);
			AddYesNo(xmlDoc,options,"skipentertainment",SecurityDetective.skipentertainment);
			AddYesNo(xmlDoc,options,"skipporn",SecurityDetective.skipporn);
			AddYesNo(xmlDoc,options,"skipshareware",SecurityDetective.skipshareware);
			AddYesNo(xmlDoc,options,"skipsocialmedia",SecurityDetective.skipsocialmedia);
			AddYesNo(xmlDoc,options,"skipwarez",SecurityDetective.skipwarez);
			AddYesNo(xmlDoc,options,"skipwebmail",SecurityDetective.skipwebmail);

			NdfLog("Checkpoint: Main 2",0,true,true);
			// Each section is appended under SecurityDetective only when its flag is set, in this
			// fixed order. Each AddXml catches its own exceptions, so a failing section does not
			// stop the later ones.
			if(SecurityDetective.testPorts)TestOutboundPorts.AddXml(ref xmlDoc,parent);
			NdfLog("Checkpoint: Main 3",0,true,true);
			if(SecurityDetective.testUrls)TestUrls.AddXml(ref xmlDoc,parent);
			NdfLog("Checkpoint: Main 4",0,true,true);
			if(SecurityDetective.policies)PoliciesDetection.AddXml(ref xmlDoc,parent);
			NdfLog("Checkpoint: Main 4a",0,true,true);
			if(SecurityDetective.screensaver)ScreenSaverDetection.AddXml(ref xmlDoc,parent);
			NdfLog("Checkpoint: Main 4b",0,true,true);
			if(SecurityDetective.usb)UsbDetection.AddXml(ref xmlDoc,parent);
			NdfLog("Checkpoint: Main 4c",0,true,true);

			// Each log is embedded in its own try, so a missing or unreadable log file skips only
			// that one log element. The policies log is written by PoliciesDetection.AddXml, which
			// runs above and closes the file before this point.
			if(!SecurityDetective.nolog)
			{
				try
				{
					e = xmlDoc.CreateElement("logs");
					parent.AppendChild(e);

					try
					{
						// url.log
						string logFileName="securityDetectiveUrls.log";
						XmlElement log=xmlDoc.CreateElement("log");
						e.AppendChild(log);
	
						XmlElement logName=xmlDoc.CreateElement("logName");
						log.AppendChild(logName);
						tn = xmlDoc.CreateTextNode(logFileName);
						logName.AppendChild(tn);

						XmlElement logData=xmlDoc.CreateElement("data");
						log.AppendChild(logData);

						// The file content goes into a CDATA section, so markup characters in the
						// log are kept verbatim rather than escaped.
						string logContent = Utility.MyUtility.QuickRead2(logFileName,"");
						XmlCDataSection cdSection = xmlDoc.CreateCDataSection(logContent);
						logData.AppendChild(cdSection);
					} catch (Exception ex)
					{
						NdfLog(ex.ToString(),0,true,true);
					}
					try
					{
						// ports.log
						string logFileName="securityDetectivePorts.log";
						XmlElement log=xmlDoc.CreateElement("log");
						e.AppendChild(log);
	
						XmlElement logName=xmlDoc.CreateElement("logName");
						log.AppendChild(logName);
						tn = xmlDoc.CreateTextNode(logFileName);
						logName.AppendChild(tn);

						XmlElement logData=xmlDoc.CreateElement("data");
						log.AppendChild(logData);

						string logContent = Utility.MyUtility.QuickRead2(logFileName,"");
						XmlCDataSection cdSection = xmlDoc.CreateCDataSection(logContent);
						logData.AppendChild(cdSection);
					} catch (Exception ex)
					{
						NdfLog(ex.ToString(),0,true,true);
					}
					try
					{
						// policies.log
						string logFileName="securityDetectivePolicies.log";
						XmlElement log=xmlDoc.CreateElement("log");
						e.AppendChild(log);
	
						XmlElement logName=xmlDoc.CreateElement("logName");
						log.AppendChild(logName);
						tn = xmlDoc.CreateTextNode(logFileName);
						logName.AppendChild(tn);

						XmlElement logData=xmlDoc.CreateElement("data");
						log.AppendChild(logData);

						string logContent = Utility.MyUtility.QuickRead2(logFileName,"");
						XmlCDataSection cdSection = xmlDoc.CreateCDataSection(logContent);
						logData.AppendChild(cdSection);
					} catch (Exception ex)
					{
						NdfLog(ex.ToString(),0,true,true);
					}
					try
					{
						// the caller's log file
						string logFileName=logfile;
						XmlElement log=xmlDoc.CreateElement("log");
						e.AppendChild(log);
	
						XmlElement logName=xmlDoc.CreateElement("logName");
						log.AppendChild(logName);
						tn = xmlDoc.CreateTextNode(logFileName);
						logName.AppendChild(tn);

						XmlElement logData=xmlDoc.CreateElement("data");
						log.AppendChild(logData);

						string logContent = Utility.MyUtility.QuickRead2(logFileName,"");
						XmlCDataSection cdSection = xmlDoc.CreateCDataSection(logContent);
						logData.AppendChild(cdSection);
					} catch (Exception ex)
					{
						NdfLog(ex.ToString(),0,true,true);
					}
				} catch(Exception ex)
				{
					NdfLog(ex.ToString(),0,true,true);
				}
			}

			// Serializes through CustomXmlWriter into memory. This cleaned string is the single
			// source for both the saved XML and the encoded .sdf.
			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter(sb);
			CustomXmlWriter xw=new CustomXmlWriter(sw);
			xmlDoc.WriteTo(xw);
			xw.Flush();
			xw.Close();
	
			sw.Flush();
			sw.Close();

			NdfLog("Checkpoint: Main 5",0,true,true);

			// With savexml, the cleaned text is re-parsed and saved over the skeleton file.
			// Otherwise the skeleton is deleted, so only the encoded output remains.
			if(SecurityDetective.savexml)
			{
				XmlDocument doc=new XmlDocument();
				doc.LoadXml(sb.ToString());
				doc.Save(xmlFile);
			} else
			{
				File.Delete(xmlFile);
			}
			NdfLog("Checkpoint: Main 6",0,true,true);


			string enc="";
			// b64Only chooses plain base64 text instead of EncryptionUtil.Encrypt; only this path
			// honors it.
			if(SecurityDetective.b64Only)enc=Utility.MyUtility.B64Text(sb.ToString());
			else	enc = Utility.EncryptionUtil.Encrypt(sb.ToString());
			
			string ndfFileName=outbase+".sdf";
			FileInfo ndf = new FileInfo(ndfFileName);
			// CreateText overwrites any existing .sdf of the same name.
			StreamWriter ndfw = ndf.CreateText();
			ndfw.Write(enc);
			ndfw.Close();
			NdfLog("Checkpoint: Main 7",0,true,true);

			if(SecurityDetective.nozip)
			{
				try
				{
					// The destination is outdir, a backslash and the relative file name. For
					// example, outdir "C:\out" and outbase "run1" give "C:\out\run1.sdf". Copy
					// failures are ignored, and an existing file is overwritten.
					if(outdir!="")File.Copy(ndfFileName,outdir+"\\"+ndfFileName,true); // copy the sdf file to the output directory
				} catch (Exception)
				{
					// do nothing
				}
			} else
			{
				// zip it
				string zipFileName=outbase+".zip";
				List<string> files = new List<string>();
				files.Add(ndfFileName);
				// The zip holds only the .sdf file and is created in the current directory before
				// being copied.
				Utility.Zip.Compress(zipFileName,files,"ziptmp");
				try
				{
					// Overwrites an existing zip in outdir, if one is set; any copy failure is silently ignored.
					if(outdir!="")File.Copy(zipFileName,outdir+"\\"+zipFileName,true); // copy that zip file to the output directory
				} catch (Exception)
				{
					// do nothing
				}
			}

			NdfLog("Checkpoint: Main End",0,true,true);

		}
		/// <summary>
		/// Adds an element whose text is "yes" when val is true and "no" otherwise.
		/// </summary>
		public static void AddYesNo(XmlDocument xmlDoc, XmlElement parent, string elementName, bool val)
		{
			XmlElement xe=xmlDoc.CreateElement(elementName);
			parent.AppendChild(xe);
			XmlText tn=null;
			if(val)tn = xmlDoc.CreateTextNode("yes");
			else tn = xmlDoc.CreateTextNode("no");
			xe.AppendChild(tn);
		}


		/// <summary>
		/// Same two-attempt flow as DoOutput, with progress in wifiGeneration.txt and a skeleton
		/// named outbase.wdf.xml. The retry uses outbase.xml and reuses the same error file names
		/// as DoOutput.
		/// </summary>
		public static void DoOutputForWifi(string outdir,string outbase,string logfile)
		{
			ndfTwWifi = new StreamWriter("wifiGeneration.txt");
			try
			{
				NdfLog("Start",0,true,true,ndfTwWifi);
				NdfLog("Outbase: "+outbase,0,true,true,ndfTwWifi);
				NdfLog("CWD: "+Directory.GetCurrentDirectory(),0,true,true,ndfTwWifi);
				string xmlFile=outbase+".wdf.xml";
				XmlTextWriter writer = new XmlTextWriter(xmlFile,Encoding.UTF8);
				writer.Formatting=Formatting.Indented;
				writer.WriteProcessingInstruction("xml","version='1.0' encoding='UTF-8'");
				writer.WriteStartElement("Root");
				writer.Close();
				bool worked=false;
				try
				{
					DoOutputMainWifi(outdir,outbase,logfile,xmlFile);
					worked=true;
				} catch(Exception erx)
				{
					Utility.MyUtility.QuickLog(erx.ToString(),".","utf8-error.txt");
				}
				if(worked==false)
				{
					try
					{
						xmlFile=outbase+".xml";
						writer = new XmlTextWriter(xmlFile,Encoding.Unicode);
						writer.Formatting=Formatting.Indented;
						writer.WriteProcessingInstruction("xml","version='1.0' encoding='UTF-16'");
						writer.WriteStartElement("Root");
						writer.Close();
						DoOutputMainWifi(outdir,outbase,logfile,xmlFile);
					} catch(Exception erx)
					{
						Utility.MyUtility.QuickLog(erx.ToString(),".","utf16-error.txt");
					}
				}
				NdfLog("End",0,true,true,ndfTwWifi);
			} catch(Exception ex)
			{
				NdfLog(ex.ToString(),0,true,true,ndfTwWifi);
			}
			ndfTwWifi.Flush();
			ndfTwWifi.Close();

		}
		/// <summary>
		/// Like DoOutputMain, but the report root is WifiDetective and there are no run-options or
		/// embedded logs. The only section is the wifi one, added when the wifi flag is set.
		/// </summary>
		public static void DoOutputMainWifi(string outdir,string outbase, string logfile, string xmlFile)
		{
			NdfLog("Checkpoint: Start Main",0,true,true,ndfTwWifi);

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(xmlFile);
			NdfLog("Checkpoint: Main 1",0,true,true,ndfTwWifi);

			XmlNode docElement = xmlDoc.DocumentElement;

			XmlElement parent = xmlDoc.CreateElement("WifiDetective");
			docElement.AppendChild(parent);

			XmlElement e = xmlDoc.CreateElement("Dll_Version");
			parent.AppendChild(e);
			XmlText tn = xmlDoc.CreateTextNode(SecurityDetective.version);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("protocol");
			parent.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.protocol);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("Run_date");
			parent.AppendChild(e);
			tn = xmlDoc.CreateTextNode(System.DateTime.Now.ToString());
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("guid");
			docElement.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.guid);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("culture");
			parent.AppendChild(e);
			tn = xmlDoc.CreateTextNode(CultureInfo.CurrentCulture.Name);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("comment");
			parent.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.runDescription);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("wrapItUp");
			docElement.AppendChild(e);
			tn = xmlDoc.CreateTextNode(""+SecurityDetective.wrapItUp);
			e.AppendChild(tn);

			XmlElement person = xmlDoc.CreateElement("ran-as");
			parent.AppendChild(person);

			e = xmlDoc.CreateElement("username");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(Environment.UserName);
			e.AppendChild(tn);
	
			e = xmlDoc.CreateElement("userdomain");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(Environment.UserDomainName);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("machine");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(Environment.MachineName);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("ipaddresses");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.ipaddresses);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("os");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.os);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("identity");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.fullIdentity);
			e.AppendChild(tn);

			e = xmlDoc.CreateElement("hasAdminRights");
			person.AppendChild(e);
			tn = xmlDoc.CreateTextNode(SecurityDetective.hasAdminRights.ToString());
			e.AppendChild(tn);

			NdfLog("Checkpoint: Main 2",0,true,true,ndfTwWifi);
			if(SecurityDetective.wifi)WifiDetection.AddXml(ref xmlDoc,parent);
			NdfLog("Checkpoint: Main 4",0,true,true,ndfTwWifi);

			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter(sb);
			CustomXmlWriter xw=new CustomXmlWriter(sw);
			xmlDoc.WriteTo(xw);
			xw.Flush();
			xw.Close();
	
			sw.Flush();
			sw.Close();

			NdfLog("Checkpoint: Main 5",0,true,true,ndfTwWifi);

			if(SecurityDetective.savexml)
			{
				XmlDocument doc=new XmlDocument();
				doc.LoadXml(sb.ToString());
				doc.Save(xmlFile);
			} else
			{
				File.Delete(xmlFile);
			}
			NdfLog("Checkpoint: Main 6",0,true,true,ndfTwWifi);


			string enc="";
			// Always encrypts; b64Only has no effect on the wifi report.
			enc = Utility.EncryptionUtil.Encrypt(sb.ToString());
			
			// The encoded wifi report goes to outbase.wdf, next to the main report's outbase.sdf.
			string ndfFileName=outbase+".wdf";
			FileInfo ndf = new FileInfo(ndfFileName);
			StreamWriter ndfw = ndf.CreateText();
			ndfw.Write(enc);
			ndfw.Close();
			NdfLog("Checkpoint: Main 7",0,true,true,ndfTwWifi);

			if(SecurityDetective.nozip)
			{
				try
				{
					if(outdir!="")File.Copy(ndfFileName,outdir+"\\"+ndfFileName,true); // copy the wdf file to the output directory
				} catch (Exception)
				{
					// do nothing
				}
			} else
			{
				// zip it
				string zipFileName=outbase+".zip";
				List<string> files = new List<string>();
				files.Add(ndfFileName);
				Utility.Zip.Compress(zipFileName,files,"ziptmp");
				try
				{
					if(outdir!="")File.Copy(zipFileName,outdir+"\\"+zipFileName,true); // copy that zip file to the output directory
				} catch (Exception)
				{
					// do nothing
				}
			}

			NdfLog("Checkpoint: Main End",0,true,true,ndfTwWifi);

		}
		
	}
}
