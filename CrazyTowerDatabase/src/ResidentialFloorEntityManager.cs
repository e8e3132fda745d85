/*
 * Reads and writes ResidentialFloorEntity records in the main database instance: it lists all of
 * them, finds the first one matching an avatar_name_id, or stores one record inside its own
 * transaction.
 */
using System.Collections.Generic;
using System.Linq;

namespace CrazyTowerDatabase
{
    public class ResidentialFloorEntityManager
    {
        public static List<GameTables.ResidentialFloorEntity> GetEntities()
        {
            var instance = DatabaseFactory.GetInstance();
            var residential_floors = instance.Cast<GameTables.ResidentialFloorEntity>();
            // The identity Select filters nothing, so every stored record ends up in the list.
            var residentialFloors =  residential_floors.Select(residentialFloorEntity => residentialFloorEntity);

            return residentialFloors.ToList();
        }

    public static GameTables.ResidentialFloorEntity GetEntity(string avatar_name_id)
        {
            var instance = DatabaseFactory.GetInstance();
            var residential_floors = instance.Cast<GameTables.ResidentialFloorEntity>();
            var residentialFloors =  residential_floors.Where(residentialFloorEntity => residentialFloorEntity.avatar_name_id == avatar_name_id);

            // Yields the default value when no record matches; if several match, only the first is
            // returned.
            return residentialFloors.FirstOrDefault();
        }

        public static void SaveEntity(GameTables.ResidentialFloorEntity residentialFloorEntity)
        {
            var instance = DatabaseFactory.GetInstance();
            var transaction = instance.BeginTransaction();
            instance.StoreObject(residentialFloorEntity, transaction);
            // Commit follows the single store at once, so each call saves in a separate
            // transaction.
            transaction.Commit();
        }
    }
}
