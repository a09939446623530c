/*
 * Converts strings for right-to-left display by running each line through RTLFixerTool.FixLine,
 * unless HindiFixer already changed the text. The mixed-text overload leaves runs of words with
 * cased letters untouched and fixes the runs between them. RTLFixerTool.showTashkeel and
 * useHinduNumbers are static settings written on every call, so they carry over to later FixLine
 * calls.
 */
using System;
using UnityEngine;
namespace I2.Loc
{
	public class RTLFixer
	{
		public static string Fix( string str )
		{
			return Fix(str, false, true);
		}
		public static string Fix( string str, bool rtl )
		{
			if(rtl) return Fix(str);
			string[] spaces = str.Split(' ');
			string LTR = string.Empty;
			string temp = string.Empty;
			foreach (string word in spaces)
			{
				// The middle character decides the word. In "hello", index 2 is 'l', which is
				// lowercase, so the word stays as written. Digits and uncased scripts fail this
				// test and join the pending run.
				if (word.Length > 0 && char.IsLower(word.ToLower()[word.Length/2]))
				{
					LTR += Fix(temp) + word + " " ;
					temp = string.Empty;
					continue;
				}
				temp += word+" ";
			}
			if (temp!=string.Empty)
			{
				LTR+= Fix(temp);
			}
			return LTR;
		}
		public static string Fix( string str, bool showTashkeel, bool useHinduNumbers )
		{
			string tempStr;
			tempStr = HindiFixer.Fix(str);
			// Any change made by HindiFixer wins, and the right-to-left steps are skipped.
			if (tempStr != str)
				return tempStr;
			RTLFixerTool.showTashkeel = showTashkeel;
			RTLFixerTool.useHinduNumbers = useHinduNumbers;
			if (str.Contains("\n"))
				str = str.Replace("\n", Environment.NewLine);
			
			if (str.Contains(Environment.NewLine))
			{
				
				string[] strs = new string[] {Environment.NewLine};
				string[] mainstr = str.Split(strs, StringSplitOptions.None);
				
				if (mainstr.Length == 0)
				{
					return RTLFixerTool.FixLine(str);
				}
				else if (mainstr.Length == 1)
				{
					return RTLFixerTool.FixLine(str);
				}
				else
				{
					// Each line is fixed on its own and the lines are joined in their original
					// order.
					string strFixed = RTLFixerTool.FixLine(mainstr[0]);
					int counter = 1;
					if (mainstr.Length > 1)
					{
						for (; counter < mainstr.Length; counter++)
						{
							strFixed = strFixed + Environment.NewLine + RTLFixerTool.FixLine(mainstr[counter]);
						}
					}
					return strFixed;
				}
			}
			else
			{
				return RTLFixerTool.FixLine(str);
			}
			
		}
	}
}
