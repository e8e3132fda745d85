/*
 * Fetches the MiscellEntity record with the latest update_time, either from the main database
 * instance or, through GetFriendEntity, from the friend instance, using the same descending sort
 * and first pick.
 */
using System.Linq;

namespace CrazyTowerDatabase
{
    public class MiscellEntityManager
    {
        public static GameTables.MiscellEntity GetEntity()
        {
          var instance = DatabaseFactory.GetInstance();
          var miscells = instance.Cast<GameTables.MiscellEntity>();
          var sortedMiscell = miscells.OrderByDescending(miscellEntity => miscellEntity.update_time);
          // Yields the default value when no records are stored.
          return sortedMiscell.FirstOrDefault();
        }


        //仲間用
        public static GameTables.MiscellEntity GetFriendEntity()
        {
            var instance = DatabaseFactory.GetFriendInstance();
            var miscells = instance.Cast<GameTables.MiscellEntity>();
            var sortedMiscell = miscells.OrderByDescending(miscellEntity => miscellEntity.update_time);
            return sortedMiscell.FirstOrDefault();
        }
    }
}
