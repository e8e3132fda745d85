/// <summary>
/// Visitor types the slot draws; the values are the numbers ElevatorController.vipEffect switches on.
/// </summary>
public enum VipType
{
	NORMAL = 0,
	JEWELER = 1,
	DOCTOR = 2,
	CARDBOARD = 3,
	CELEBRITY = 4,
	REALTOR = 5,
	WORKCLOTH = 6,
	REVIEWER = 7,
	CAT = 8,
}
