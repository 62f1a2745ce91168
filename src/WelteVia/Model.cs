/*
 * Static helpers that turn vectors, arrays, a 2-D string array, lists and dictionaries into
 * bracketed, comma-separated text, used by ToString overrides such as PlayerModel's. Every
 * collection helper returns an empty string for null input and "[]" for an empty collection, and
 * builds its text by repeated string concatenation.
 */
using System.Collections.Generic;

using UnityEngine;

namespace WelteVia
{
	public class Model : object
	{
		public Model()
		{
		}
		
		/// <summary>
		/// Components are appended by float concatenation, so (1, 2.5, 0) gives [x=1, y=2.5, z=0].
		/// </summary>
		public static string ToString(Vector3 data)
		{
			return "[x="+data.x+", y="+data.y+", z="+data.z+"]";
		}
		
		public static string ToString(float[] data)
		{
			if (data==null)
				return string.Empty;
			
			string info = "[";
			for (int i=0;i<data.Length;i++)
			{
				// The comma goes before every element except the first, so {1.5f, 2f} becomes
				// [1.5,2] with no trailing comma.
				if (i>0)
					info+=",";
				info+=data[i];
			}
			info+="]";
			
			return info;
		}
		public static string ToString(string[] data)
		{
			if (data==null)
				return string.Empty;
			
			string info = "[";
			for (int i=0;i<data.Length;i++)
			{
				if (i>0)
					info+=",";
				info+=data[i];
			}
			info+="]";
			
			return info;
		}
		/// <summary>
		/// Each row gets its own brackets, so {{a,b},{c,d}} becomes [[a,b],[c,d]], while an array
		/// with zero rows gives [].
		/// </summary>
		public static string ToString(string[,] data)
		{
			if (data==null)
				return string.Empty;
			
			string info = "[";
			for (int i=0;i<data.GetLength(0);i++)
			{
				if (i>0)
					info+=",";
				info+="[";
				for (int j=0;j<data.GetLength(1);j++)
				{
					if (j>0)
						info+=",";
					info+=data[i,j];
				}
				info+="]";
			}
			info+="]";
			
			return info;
		}
		/// <summary>
		/// Each pair renders as [key,value] in the dictionary's enumeration order, for example
		/// [[kills,3],[money,50]]; the first flag places the separators because foreach has no
		/// index.
		/// </summary>
		public static string ToString(Dictionary<string,long> data)
		{
			if (data==null)
				return string.Empty;
			
			string info = "[";
			bool first=true;
			foreach (KeyValuePair<string, long> i in data)
			{
				if (!first)
					info+=",";
				else
					first=false;
				
				info+="["+i.Key+","+i.Value+"]";
			}
			info+="]";
			
			return info;
		}
		
		/// <summary>
		/// Elements are joined through concatenation, so a null element adds empty text and {a,
		/// null, b} gives [a,,b].
		/// </summary>
		public static string ToString(object[] data)
		{
			if (data==null)
				return string.Empty;
			
			string info = "[";
			for (int i=0;i<data.Length;i++)
			{
				if (i>0)
					info+=",";
				info+=data[i];
			}
			info+="]";
			
			return info;
		}
		public static string ToString(Dictionary<string,TournamentPlayerStatsModel> data)
		{
			if (data==null)
				return string.Empty;
			
			string info = "[";
			bool first=true;
			foreach (KeyValuePair<string, TournamentPlayerStatsModel> i in data)
			{
				if (!first)
					info+=",";
				else
					first=false;
				
				// This line calls ToString explicitly, so a null value in the dictionary throws
				// NullReferenceException instead of printing as empty text.
				info+="["+i.Key+","+i.Value.ToString()+"]";
			}
			info+="]";
			
			return info;
		}
		/// <summary>
		/// The return type is object, but the returned value is a string in both paths, so
		/// string.Format and concatenation use it as text.
		/// </summary>
		public static object ToString(List<string> data)
		{
			if (data==null)
				return string.Empty;
			
			string info = "[";
			for (int i=0;i<data.Count;i++)
			{
				if (i>0)
					info+=",";
				info+=data[i];
			}
			info+="]";
			
			return info;
		}
		public static object ToString(List<object> data)
		{
			if (data==null)
				return string.Empty;
			
			string info = "[";
			for (int i=0;i<data.Count;i++)
			{
				if (i>0)
					info+=",";
				info+=data[i];
			}
			info+="]";
			
			return info;
		}
	}
}
