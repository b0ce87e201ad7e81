/*
 * Holds a list of DistanceLine entries, each with a GUID, an ID and an image URL, plus a
 * direction, a distance and a selected GUID. LineData starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class DistanceLineData
{
	public DistanceLineData ()
	{
	}
	public List<DistanceLine> LineData = new List<DistanceLine> ();
	public int Direction { get; set; }
	public double Distance { get; set; }
	public string SelectGUID { get; set; }

}
public class DistanceLine
{
	public DistanceLine ()
	{
	}

	public string GUID { get; set; }

	public string ID { get; set; }

	public string SamllImageUrl { get; set; }
}
