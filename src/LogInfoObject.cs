/*
 * Records one logged call: the caller's file, function, OS and start time, the JSON and parameters
 * sent, the target function and OS, the output, a success flag, error details and the completion
 * time. Subtracting CallingTime from CompletedTime gives the call's duration.
 */
using System;

public class LogInfoObject
{
    public LogInfoObject()
	{

	}
	
	public string CallingFileName { get; set; }
	
	public string CallingFuncName { get; set; }
	
	public string CallingOS { get; set; }
	
	public DateTime CallingTime { get; set; }
	
	public string CallingJson { get; set; }
	
	public string CallingParams { get; set; }
	
	public string TargetFunName { get; set; }
	
	public string TargetOS { get; set; }
	
	public string OutputJson { get; set; }

	public string OutputParams { get; set; }

	public bool IsSuccess { get; set; }
	
	public string ErrorMessage { get; set; }
	
    public string ErrorType { get; set; }

	public DateTime CompletedTime { get; set; }
}
