/// <summary>
/// One row of a friend list: a server friend (tower code, Facebook, Twitter) or an SNS friend.
/// </summary>
public class FriendTowerData
{
	public string FriendUid { get; set; }
	public string FriendName { get; set; }
	// "towercode", "Facebook" or "Twitter"
	public string FriendType { get; set; }
	public string TowerCode { get; set; }
	public int FloorNum { get; set; }
	public string FacebookId { get; set; }
	public string FacebookName { get; set; }
	public string TwitterId { get; set; }
	public string TwitterName { get; set; }
}
