using UnityEngine;

/// <summary>
/// Empty class named by RequestCallBackHandler; holds no behaviour that any line calls.
/// </summary>
public class JSONReaderWriter
{
	
}
