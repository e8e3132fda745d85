using UnityEngine;
using System;

/// <summary>
/// One floor of the tower. A floor is reached by its number (10 + sequence, the entrance is 10)
/// and shown as its display number (sequence + 1).
/// </summary>
public class FloorData
{
	public enum EIndustryType
	{
		eResidential = 0,
		eFood = 1,
		eEntertainment = 2,
		eService = 3,
		eRetail = 4,
	}

	public enum EItemStatus
	{
		eSetClerk = 0,
		eDelivering = 1,
		eFinishDelivering = 2,
		eOnSale = 3,
	}

	public enum EFloorType
	{
		eEmpty = 0,
		eEntrance = 1,
		eOwnerRoom = 2,
		eResidential = 3,
		eCommercial = 4,
	}

	public int OID;
	public string FloorId = string.Empty;
	public int FloorSeq;
	public int FloorType;
	public int IndustryType = -1;
	public int Level = 1;
	public string EventId = string.Empty;

	public int Floor
	{
		get { return FloorSeq + FloorManager.FloorOffset; }
	}

	public int DispFloor
	{
		get { return FloorSeq + 1; }
	}

	public virtual int ParticipantNumber
	{
		get { return 0; }
	}

	public bool IsResidential()
	{
		return FloorType == ( int )EFloorType.eResidential;
	}

	public bool IsCommercial()
	{
		return FloorType == ( int )EFloorType.eCommercial;
	}

	public bool IsEmpty()
	{
		return FloorType == ( int )EFloorType.eEmpty;
	}

	public bool IsEvent()
	{
		return !string.IsNullOrEmpty( EventId );
	}

	public bool IsNormal()
	{
		return !IsEvent();
	}
}
