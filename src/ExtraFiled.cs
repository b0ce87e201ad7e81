/*
 * Pairs an integer configuration ID with a string value.
 */
using UnityEngine;

public class ExtraFiled
{
	public ExtraFiled()
	{
	}
	
	public int ConfID { get; set; }
	public string Value { get; set; }
}
