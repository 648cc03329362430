/*
 * A static ring of timestamped text lines that any thread appends to and the form's timer reads in
 * order, plus a hex-dump helper.
 */
using System;

namespace Util
{
	public static class DebugLog
	{
		const int MAX_LINES = 1000;
		static string[] msg = new string[MAX_LINES];
		static int Wpos = 0;
		static int Rpos = 0;
		public static int Revision = 1;
		public static void AddMsg(string str)
		{
			int p = Wpos;
			p++;
			if (p > MAX_LINES-1) p = 0;
			// The ring is full when the next slot is the read position, and the new line is
			// dropped, so at most 999 lines wait.
			if (p == Rpos) return;
			msg[p] = DateTime.Now.ToString("HH:mm:ss") + "  " + str + "\r\n";
			Wpos = p;
		}
		public static string GetMsg()
		{
			if (Rpos == Wpos) return "";
			Rpos++;
			if (Rpos > MAX_LINES-1) Rpos = 0;
			return msg[Rpos];
		}
	    public static void Dump(string title, byte [] dat, int len)
	    {
	        string str = title + "(" + len.ToString() + "):";
            for(int i = 0; i < len; i++)
            {
                // For example, title "rx" with bytes 0A FF and len 2 gives "rx(2):0A FF ".
                str += $"{dat[i]:X02} ";
            }
	        AddMsg(str);
	    }
	}
}
