using GameTables;

/// <summary>
/// Counts play statistics in the saved AnalyticEntity.
/// </summary>
public class AnalyticManager
{
	static AnalyticManager self;

	public static AnalyticManager Instance
	{
		get {
			if( self == null ) {
				self = new AnalyticManager();
			}
			return self;
		}
	}

	// One more visit of this VipType (0 to 7), in the array and in its numbered field.
	public void StoreVIPType(int type)
	{
		AnalyticEntity entity = CrazyTowerDatabaseHelper.Instance.SelectAnalytic();
		entity.visited_vip_num[type]++;
		System.Reflection.FieldInfo field = typeof(AnalyticEntity).GetField( "visited_vip_num" + type );
		field.SetValue( entity, (int)field.GetValue( entity ) + 1 );
		CrazyTowerDatabaseHelper.Instance.UpdateAnalytic( entity );
	}
}
