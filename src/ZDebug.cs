/*
 * Logging entry points whose empty bodies make every call do nothing.
 */
using UnityEngine;

public class ZDebug {
	
	public static void Log(string _text)
	{
	}
	
	public static void LogError(object _object)
	{
	}
	public static void LogWarning(object _object)
	{
	}
}
