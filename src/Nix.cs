using UnityEngine;
using System.Reflection;
using System.Text;

namespace Nix
{
	/// <summary>
	/// Debug helpers.
	/// </summary>
	public class Dbg
	{
		/// <summary>
		/// Logs the public fields of o: one per line when full, else on one line.
		/// </summary>
		public static void DebugMe(object o, bool full = true)
		{
			if (o == null)
			{
				Debug.Log("DebugMe : null");
				return;
			}

			StringBuilder sb = new StringBuilder(o.GetType().Name + " :");
			foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				sb.Append(full ? "\n  " : " ");
				sb.Append(f.Name + " = " + f.GetValue(o));
				if (!full)
					sb.Append(";");
			}
			Debug.Log(sb.ToString());
		}
	}
}

namespace Nix.Maths
{
	public class Utils
	{
		/// <summary>
		/// part in percent of total, rounded to decimals (0 when total is 0).
		/// </summary>
		public static float getPercent(int total, int part, int decimals)
		{
			if (total == 0)
				return 0;
			return (float)System.Math.Round(part * 100.0 / total, decimals);
		}
	}
}
