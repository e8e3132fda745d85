/*
 * A plain property holder that checks and derives nothing. Every value keeps its default (0, null
 * or the zero vector) until it is set.
 */
using UnityEngine;

/// <summary>
/// One tutorial step from the TutorialDataTable.
/// </summary>
public class TutorialData
{
	public int Id { get; set; }
	public string DataKey { get; set; }
	public string PopUpKey { get; set; }
	public int Coin { get; set; }
	public int Jewel { get; set; }
	public int Once { get; set; }
	public int Open { get; set; }
	public Vector2 Offset { get; set; }
	public int Degree { get; set; }
	public string Next { get; set; }
}
