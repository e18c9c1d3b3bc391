/*
 * Turns a byte array into comma-separated, two-digit lowercase hex, so {10, 255} becomes "0a,ff".
 */
using System;

namespace GarreLix.RDB.Data.MembershipPlus
{
	public class Utilities
	{
    public static string HexDump(byte[] buf)
    {
      string result = "";
      for (int i = 0; i < buf.Length; i++)
      {
        string s = buf[i].ToString("x");
        if (s.Length == 1) 
          s = "0" + s + ",";
        else
          s = s + ",";
        result += s;
      }
      // Only the final comma is dropped, and an empty array yields an empty string.
      return result.TrimEnd(new char[] { ',' });
		}
	}
}
