/*
 * Adds a policies element and writes a matching plain-text log, securityDetectivePolicies.log,
 * which DoOutputMain later embeds. AddXml runs numbered steps, each in its own try, so a failing
 * step writes its exception to both logs and the next step still runs. The steps cover local group
 * policy through PolicyChecker, two registry subtrees through PolicyBuilder, one zone-map value,
 * two write tests under Program Files, and the run-key listings through HandleSubKey.
 */
using System;
using System.Xml;
using System.Collections;
using System.IO;
using Microsoft.Win32;

namespace SecurityDetectiveDll
{
	/// <summary>
	/// Look at local policies and collect some useful information on it.
	/// </summary>
	public class PoliciesDetection

	{
		/// <summary>
		/// Run's policies thread: the readings are taken by AddXml as it writes the section, so
		/// there is nothing to gather ahead.
		/// </summary>
		public static void GetData()
		{
		}

		public static void AddXml(ref XmlDocument xmlDoc, XmlElement parent)
		{
			try
			{
				// This name must match the one DoOutputMain reads when embedding logs.
				string logFile="securityDetectivePolicies.log";
				StreamWriter sw = new StreamWriter(logFile);
				sw.WriteLine("Policy Detection");
				sw.WriteLine("What the user asked for:");
				sw.WriteLine("  Username: "+Environment.UserName);
				sw.WriteLine("  Domain: "+Environment.UserDomainName);
				sw.WriteLine("");
				sw.Flush();
				// Step counter for the text log; the post-increment makes the first step "1)".
				int i=1;


				XmlElement root;
				XmlElement derived;
				XmlText tn;
				XmlElement sub, two;

				// <policies>
				root = xmlDoc.CreateElement("policies");
				parent.AppendChild(root);
				sw.WriteLine(""+(i++)+") Recursed through all subdirs of GrpPolicy.log");
				try
				{
					sub = xmlDoc.CreateElement("GrpPolicyLog");
					root.AppendChild(sub);
					// The overload without a path delegates the whole subtree to PolicyChecker.
					PolicyBuilder(sw,ref xmlDoc,sub);
				} catch(Exception ex)
				{
					OutputXml.NdfLog(ex.ToString(),0,true,true);
					sw.WriteLine(ex.ToString());
				}

				sw.WriteLine(""+(i++)+") Recursed through Risk Management/Internet Options/Security Settings");
				try
				{
					sub = xmlDoc.CreateElement("SecuritySettings");
					root.AppendChild(sub);
					// The path is relative to HKLM; PolicyBuilder adds the "HKLM\\" prefix itself.
					PolicyBuilder(sw,ref xmlDoc,sub,"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\Zones\\");
				} catch(Exception ex)
				{
					OutputXml.NdfLog(ex.ToString(),0,true,true);
					sw.WriteLine(ex.ToString());
				}

				sw.WriteLine(""+(i++)+") Recursed through Risk Management/Internet Options/Protocol Defaults");
				try
				{
					sub = xmlDoc.CreateElement("ProtocolDefaults");
					root.AppendChild(sub);
					PolicyBuilder(sw,ref xmlDoc,sub,"Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\Protocols\\");
				} catch(Exception ex)
				{
					OutputXml.NdfLog(ex.ToString(),0,true,true);
					sw.WriteLine(ex.ToString());
				}

				try
				{
					sw.WriteLine(""+(i++)+") Site to zone assignments");
					sw.WriteLine("       key='Software\\Policies\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\ZoneMap\\IEHarden'");
					sw.WriteLine("       attribute='ProxyBypass'");
					sw.WriteLine("       Nota bene, this really isn't a proxy bypass.");
					sub = xmlDoc.CreateElement("Site2Zone");
					root.AppendChild(sub);

					// <Site2Zone lookup-path="Software\Policies\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\IEHarden">
					sub.SetAttribute("lookup-path","Software\\Policies\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\ZoneMap\\IEHarden");

					derived = xmlDoc.CreateElement("ProxyBypass");
					sub.AppendChild(derived);
					// The value is written both to the text log and as element text, so the two
					// always agree.
					string s=Utility.MyUtility.QuickRead("Software\\Policies\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\ZoneMap\\IEHarden","ProxyBypass");
					sw.WriteLine("         result = '"+s+"'"); 
					sw.Flush();
					tn = xmlDoc.CreateTextNode(s); 
					derived.AppendChild(tn);
				} catch(Exception ex)
				{
					OutputXml.NdfLog(ex.ToString(),0,true,true);
					sw.WriteLine(ex.ToString());
				}

				try
				{
					sw.WriteLine(""+(i++)+") Test internal file system write to Program Files, etc.");
					sub = xmlDoc.CreateElement("TestINTERNAL");
					root.AppendChild(sub);
		
					TestPFDir test2 = new TestPFDir();
					// true means the current user could write to Program Files; the log labels
					// that case FAIL and the opposite case Pass.
					bool writable = test2.IsDir_WritableWithoutPrivileges(Environment.ExpandEnvironmentVariables(@"%ProgramFiles%"),Environment.UserDomainName,Environment.UserName);
					if(!writable)
					{
						sw.WriteLine("      Pass (we weren't able to write to the ProgramFiles dir).");
					} else
					{
						sw.WriteLine("      FAIL (we were able to write to the ProgramFiles dir).");
					}
					

					derived = xmlDoc.CreateElement("file-system-writes-allowed");
					sub.AppendChild(derived);
					string s=writable.ToString();
					tn = xmlDoc.CreateTextNode(s); 
					derived.AppendChild(tn);
				} catch(Exception ex)
				{
					OutputXml.NdfLog(ex.ToString(),0,true,true);
					sw.WriteLine(ex.ToString());
				}

				try
				{
					sw.WriteLine(""+(i++)+") Test internal file system write to Program Files, etc. -- ONLY WRITING IN INTERNAL/");
					sub = xmlDoc.CreateElement("TestINTERNALOnly");
					root.AppendChild(sub);
		
					TestPFDir test2 = new TestPFDir();
					// Tests only the named subdirectory under Program Files, not the directory
					// itself.
					bool writable = test2.CanWriteToSubdir(Environment.ExpandEnvironmentVariables(@"%ProgramFiles%"),"InternalDontTouch");
					if(!writable)
					{
						sw.WriteLine("      Pass (we weren't able to write to internal/).");
					} else
					{
						sw.WriteLine("      FAIL (we were able to write to internal/).");
					}

					derived = xmlDoc.CreateElement("file-system-writes-allowed");
					sub.AppendChild(derived);
					string s=writable.ToString();
					tn = xmlDoc.CreateTextNode(s); 
					derived.AppendChild(tn);
				} catch(Exception ex)
				{
					OutputXml.NdfLog(ex.ToString(),0,true,true);
					sw.WriteLine(ex.ToString());
				}

				try
				{
					sw.WriteLine(""+(i++)+") Show LocalMachine run entries");
					// The element names do not match the key names: Admin_Only holds Run,
					// Run_Ever_Logon holds RunOnce, Run_Once_Ever holds RunServices, Run_Once_Once
					// holds RunServicesOnce, and Disabled_Run_Entries holds RunOnceEx.
					sub = xmlDoc.CreateElement("local_machine_runs");
					root.AppendChild(sub);
		
					two = xmlDoc.CreateElement("Admin_Only");
					sub.AppendChild(two);

					HandleSubKey(ref xmlDoc,two,"LOCAL_MACHINE","Software\\Microsoft\\Windows\\CurrentVersion\\Run");

					two = xmlDoc.CreateElement("Run_Ever_Logon");
					sub.AppendChild(two);

					HandleSubKey(ref xmlDoc,two,"LOCAL_MACHINE","Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce");

					two = xmlDoc.CreateElement("Run_Once_Ever");
					sub.AppendChild(two);

					HandleSubKey(ref xmlDoc,two,"LOCAL_MACHINE","Software\\Microsoft\\Windows\\CurrentVersion\\RunServices");

					two = xmlDoc.CreateElement("Run_Once_Once");
					sub.AppendChild(two);

					HandleSubKey(ref xmlDoc,two,"LOCAL_MACHINE","Software\\Microsoft\\Windows\\CurrentVersion\\RunServicesOnce");

					two = xmlDoc.CreateElement("Disabled_Run_Entries");
					sub.AppendChild(two);

					HandleSubKey(ref xmlDoc,two,"LOCAL_MACHINE","Software\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx");

				} catch(Exception ex)
				{
					OutputXml.NdfLog(ex.ToString(),0,true,true);
					sw.WriteLine(ex.ToString());
				}

				try
				{
					sw.WriteLine(""+(i++)+") Show CurrentUser run entries");
					sub = xmlDoc.CreateElement("current_user_runs");
					root.AppendChild(sub);
		
					two = xmlDoc.CreateElement("Admin_Only");
					sub.AppendChild(two);

					HandleSubKey(ref xmlDoc,two,"CURRENT_USER","Software\\Microsoft\\Windows\\CurrentVersion\\Run");

					two = xmlDoc.CreateElement("Run_Ever_Logon");
					sub.AppendChild(two);

					HandleSubKey(ref xmlDoc,two,"CURRENT_USER","Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce");

					two = xmlDoc.CreateElement("Run_Once_Ever");
					sub.AppendChild(two);

					HandleSubKey(ref xmlDoc,two,"CURRENT_USER","Software\\Microsoft\\Windows\\CurrentVersion\\RunServices");

					two = xmlDoc.CreateElement("Run_Once_Once");
					sub.AppendChild(two);

					HandleSubKey(ref xmlDoc,two,"CURRENT_USER","Software\\Microsoft\\Windows\\CurrentVersion\\RunServicesOnce");

					// Don't think there's a user-level Disabled Run Entries

				} catch(Exception ex)
				{
					OutputXml.NdfLog(ex.ToString(),0,true,true);
					sw.WriteLine(ex.ToString());
				}
				// Closing here makes the log file complete before DoOutputMain reads it.
				sw.Close();
			} catch(Exception ex)
			{
				OutputXml.NdfLog(ex.ToString(),0,true,true);
			}

		}
		/// <summary>
		/// Opens the key read-only, under LocalMachine when hive is "LOCAL_MACHINE" and under
		/// CurrentUser for any other text. Each value becomes a run element with name and value
		/// attributes, and the value name is also its text. If the key is absent, OpenSubKey
		/// returns null, so the exception is logged and the entries element stays empty.
		/// </summary>
		public static void HandleSubKey(ref XmlDocument xmlDoc, XmlElement parent,string hive, string path)
		{
			// The guid check comes before the entries element is created, so nothing at all is
			// added under parent.
			if(SecurityDetective.guid==null || SecurityDetective.guid=="null")return;
			// <entries>
			XmlElement two = xmlDoc.CreateElement("entries");
			parent.AppendChild(two);
			XmlElement three;
			XmlText tn;

			try
			{
				string key = path;
				if(hive=="LOCAL_MACHINE")
				{
					RegistryKey rk = Registry.LocalMachine.OpenSubKey(key,false);
					string[] names = rk.GetValueNames();
					foreach(string s in names)
					{
						Object varvalue = rk.GetValue(s);
						string val = varvalue as string;
						// Non-string data is converted with ToString. For example, DWORD 1 becomes
						// "1", while a multi-string becomes its type name.
						if(val==null)val=varvalue.ToString();
						three = xmlDoc.CreateElement("run");
						two.AppendChild(three);
                        if (s == null) {
                            tn = xmlDoc.CreateTextNode("");
                        } else
                            tn = xmlDoc.CreateTextNode(s);
                        

						three.SetAttribute("name",s);
						three.SetAttribute("value",val);
						

						three.AppendChild(tn);
					}
					rk.Close();
				}else
				{
					RegistryKey rk = Registry.CurrentUser.OpenSubKey(key,false);
					string[] names = rk.GetValueNames();
					foreach(string s in names)
					{
						Object varvalue = rk.GetValue(s);
						string val = varvalue as string;
						if(val==null)val=varvalue.ToString();
						three = xmlDoc.CreateElement("run");
						two.AppendChild(three);
						tn = xmlDoc.CreateTextNode(s);

						three.SetAttribute("name",s);
						three.SetAttribute("value",val);
						three.AppendChild(tn);
					}
					rk.Close();

				}
			} catch(Exception ex)
			{
				OutputXml.NdfLog(ex.ToString(),0,true,true);
			}

		}


		/// <summary>
		/// This is for the policy "sub-tree"
		/// </summary>
		public static void PolicyBuilder(StreamWriter sw, ref XmlDocument xmlDoc, XmlElement parent, string path)
		{
			if(SecurityDetective.guid==null || SecurityDetective.guid=="null")return;
			Utility.RegUtility myRegUtil = new Utility.RegUtility();
			ArrayList keys = myRegUtil.GetRegSubKeys("HKLM\\"+path);

			foreach(string s in keys)
			{
				ArrayList ar = myRegUtil.GetRegValueNames(s);

				// <attributeNames>
				XmlElement three = xmlDoc.CreateElement("policy");
				parent.AppendChild(three);
				XmlElement four = xmlDoc.CreateElement("name");
				three.AppendChild(four);
				XmlText tn = xmlDoc.CreateTextNode(s);
				four.AppendChild(tn);
				// </>
				try
				{
					foreach(string t in ar)
					{
						// Each entry t is prefixed with "HKLM\\" before its kind and data are
						// looked up.
						RegistryValueKind vk=myRegUtil.GetValueKind("HKLM\\"+t);
						Object varvalue = myRegUtil.GetValue("HKLM\\"+t);
						object objVal = varvalue;
                        if (objVal is System.Object)
                        {
                            // The is-check passes for any non-null data, so every such value name
                            // is also echoed to the console.
                            Console.WriteLine(t);
                        }
						if(vk==RegistryValueKind.Binary)
						{
							string headLine =  t +" ("+vk.ToString()+")";
		
							try
							{
								sw.WriteLine(headLine);
							} catch(Exception ex)
							{
								sw.WriteLine(ex.ToString());
							}
						}
						else
						{
								string val = varvalue as string;
								if(val==null)val=varvalue.ToString();
								try
								{
									sw.WriteLine(t+" = "+val);
								} catch(Exception ex)
								{
									sw.WriteLine(ex.ToString());
								}
							
		
								four = xmlDoc.CreateElement("attribute");
								three.AppendChild(four);
								tn = xmlDoc.CreateTextNode(t);
								four.AppendChild(tn);
								// The value attribute starts as the ToString form and may be
								// overwritten just below for string kinds.
								four.SetAttribute("value",val);
		
								
								if(vk==RegistryValueKind.MultiString)
								{
									string[] sa = varvalue as string[];
									string sTmp="";
									// Joins the parts with tabs. For example, {"a","b","c"}
									// becomes "a\tb\tc", and an empty array leaves "".
									for(int i=0;i<sa.Length;i++)
									{
										if(i==0)sTmp=sa[i];
										else sTmp+="\t"+sa[i];
									}
									four.SetAttribute("value",sTmp);
								}
		
								if(vk==RegistryValueKind.String)
								{
									string st = varvalue as string;
									four.SetAttribute("value",st);
								}
		
								// The type attribute holds the enum name, such as "DWord" or
								// "String".
								four.SetAttribute("type",vk.ToString());
						}
					}
				} catch(Exception ex)
				{
					// An exception ends only the current subkey's value loop; the outer loop
					// continues with the next subkey.
					sw.WriteLine(ex.ToString());
				}

			}

		}

		// This is for Local Group Policy Object processing
		public static void PolicyBuilder(StreamWriter sw, ref XmlDocument xmlDoc, XmlElement parent)
		{
			if(SecurityDetective.guid==null || SecurityDetective.guid=="null")return;
			// Only an EXCEPTION return code is recorded, in both the progress log and the text
			// log.
			PolicyChecker.ReturnCode rc = PolicyChecker.AddXml(ref xmlDoc,parent,sw);
			if(rc==PolicyChecker.ReturnCode.EXCEPTION)
			{
				OutputXml.NdfLog(""+rc.ToString(),0,true,true);
				sw.WriteLine(""+rc.ToString());
			}
		}
	}
}
