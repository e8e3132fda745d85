/*
 * Reads and stores EventEntity objects, always through DatabaseFactory.GetInstance. That call
 * reopens the user database if it is closed, even after SwitchToFriendDatabase. Each lookup takes
 * the first match, or null when none matches.
 */
using UnityEngine;
using System.Collections;
using Sqo;
using Sqo.Transactions;
using GameTables;
using System.Collections.Generic;
using System.Linq;

namespace CrazyTowerDatabase
{
    public class EventEntityManager
    {
        public static List<EventEntity> GetEntities()
        {

            IEnumerable<EventEntity> eventEntities = (from eventEntity in DatabaseFactory.GetInstance().Cast<EventEntity>() select eventEntity);
            return eventEntities.ToList();
        }

        public static EventEntity GetEntity(string event_id)
        {
            // If several entities share an event_id, the one the query yields first is returned.
            return (from eventEntity in DatabaseFactory.GetInstance().Cast<EventEntity>()
                    where eventEntity.event_id == event_id
                select eventEntity).FirstOrDefault();

        }

        public static EventEntity GetEntityByFloorId(string floor_id)
        {
            return (from eventEntity in DatabaseFactory.GetInstance().Cast<EventEntity>()
                    where eventEntity.floor_id == floor_id
                    select eventEntity).FirstOrDefault();

        }

        public static void SaveEntity(EventEntity eventEntity)
        {
            Siaqodb database = DatabaseFactory.GetInstance();
            // The store is made inside a transaction and takes effect when Commit runs.
            Transaction transaction = database.BeginTransaction();

            database.StoreObject(eventEntity, transaction);

            transaction.Commit();
        }
    }
}
