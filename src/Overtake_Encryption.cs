/*
 * Turns text into Base64 of its ASCII bytes and back. Characters outside ASCII become '?' on the
 * way in.
 */
using System;
using System.Text;

public class Overtake_Encryption 
{
	public static string EncryptedText(string text)
	{
		return Convert.ToBase64String(ASCIIEncoding.ASCII.GetBytes(text));
	}

	public static string DecryptedText(string text)
	{
		byte[] b = Convert.FromBase64String(text);
		return ASCIIEncoding.ASCII.GetString(b);
	}
}
