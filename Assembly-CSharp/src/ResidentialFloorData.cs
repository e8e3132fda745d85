using UnityEngine;

/// <summary>
/// A floor of flats: StayMax beds, each holding a resident's avatar key or empty.
/// </summary>
public class ResidentialFloorData : FloorData
{
	public const int StayMax = 5;

	public string[] stayList = new string[ StayMax ];

	public ResidentialFloorData()
	{
		FloorType = ( int )EFloorType.eResidential;
		IndustryType = ( int )EIndustryType.eResidential;
		for( int i = 0; i < StayMax; i++ ) {
			stayList[ i ] = string.Empty;
		}
	}

	// the number of beds
	public override int ParticipantNumber
	{
		get { return StayMax; }
	}

	public int StayCount
	{
		get {
			int count = 0;
			foreach( string id in stayList ) {
				if( !string.IsNullOrEmpty( id ) ) {
					count++;
				}
			}
			return count;
		}
	}

	// true while a bed is free
	public bool IsStay()
	{
		return StayCount < StayMax;
	}

	// puts the resident in the first free bed; returns the bed or -1 when full
	public int AddStay( string avatarId )
	{
		for( int i = 0; i < StayMax; i++ ) {
			if( stayList[ i ] == avatarId ) {
				return i;
			}
		}
		for( int i = 0; i < StayMax; i++ ) {
			if( string.IsNullOrEmpty( stayList[ i ] ) ) {
				stayList[ i ] = avatarId;
				return i;
			}
		}
		return -1;
	}
}
