/*
 * Local group policy for the policies section: the settings that group policy applies to this
 * machine stand in the registry under HKLM\SOFTWARE\Policies. AddXml walks that subtree through
 * PoliciesDetection.PolicyBuilder into the given element (GrpPolicyLog) and the policies text log.
 */
using System;
using System.IO;
using System.Xml;

namespace SecurityDetectiveDll
{
	public static class PolicyChecker
	{
		public enum ReturnCode { OK, EXCEPTION }

		public static ReturnCode AddXml(ref XmlDocument xmlDoc, XmlElement parent, StreamWriter sw)
		{
			try
			{
				sw.WriteLine("       key='HKLM\\SOFTWARE\\Policies'");
				PoliciesDetection.PolicyBuilder(sw, ref xmlDoc, parent, "SOFTWARE\\Policies\\");
				sw.Flush();
				return ReturnCode.OK;
			}
			catch (Exception ex)
			{
				sw.WriteLine(ex.ToString());
				return ReturnCode.EXCEPTION;
			}
		}
	}
}
