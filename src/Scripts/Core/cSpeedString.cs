/*
 * Wraps one StringBuilder: Clear then Append calls rebuild the text in place, and each read of
 * string_base makes a new string.
 */
using System.Text;

//----------------------------------
// cSpeedString
// Reusable string builder for UI text
//----------------------------------
public class cSpeedString
{
	public StringBuilder string_builder;

	public string string_base
	{
		get { return string_builder.ToString(); }
	}

	public cSpeedString(int nCapacity)
	{
		string_builder = new StringBuilder(nCapacity);
	}

	public void Clear()
	{
		// Setting Length to 0 empties the text but keeps the allocated capacity.
		string_builder.Length = 0;
	}

	public void Append(int nValue)
	{
		string_builder.Append(nValue);
	}

	public void Append(string sValue)
	{
		string_builder.Append(sValue);
	}
}
