/*
 * Static query and save helpers for AvatarEntity records kept in a Siaqodb object database. Each
 * method asks DatabaseFactory for the database on every call and keeps no handle of its own. Most
 * methods use GetInstance, while the friend queries read a separate store from GetFriendInstance.
 * Reads filter or project with LINQ and then call ToList, so callers get a list rather than a live
 * query. Writes work in one of three ways: store inside a transaction and commit, store with no
 * transaction, or store one named field partially.
 */
using System.Collections.Generic;
using Sqo;
using Sqo.Transactions;
using System.Linq;
using System.Linq.Expressions;
using GameTables;

namespace CrazyTowerDatabase
{
    public class AvatarEntityManager
    {
        public static List<AvatarEntity> GetEntities()
        {
			Siaqodb siaqodb = DatabaseFactory.GetInstance();
			// Only records with a null avatar_id are dropped, and the rest are returned unchanged.
			return siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.avatar_id != null).ToList();
        }


        public static List<string> GetAvatarNameIds()
        {
			Siaqodb siaqodb = DatabaseFactory.GetInstance();
            // There is no Distinct, so duplicate or null name ids appear in the list as stored.
            return siaqodb.Cast<AvatarEntity>().Select(avatar => avatar.avatar_name_id).ToList();
		}


        public static List<AvatarEntity> GetEntities(int min, int max)
        {
            Siaqodb siaqodb = DatabaseFactory.GetInstance();
			// The floor range is half-open as (min, max]. With min 10 and max 20, floors 11 to 20
			// match on either the residential or the work floor, and an avatar that matches both
			// is still listed once.
			return siaqodb.Cast<AvatarEntity>().Where(avatar =>
				(avatar.residential_floor > min && avatar.residential_floor <= max) ||
				(avatar.work_floor > min && avatar.work_floor <= max)
				).ToList();
		}


        public static List<AvatarEntity> GetEntitiesForDown(int min, int max)
        {
            Siaqodb siaqodb = DatabaseFactory.GetInstance();
            // This range is [min, max), the reverse of GetEntities. With min 10 and max 20, floors
            // 10 to 19 match.
            return siaqodb.Cast<AvatarEntity>().Where(avatar =>
                (avatar.residential_floor >= min && avatar.residential_floor < max) ||
                (avatar.work_floor >= min && avatar.work_floor < max)
                ).ToList();
        }


        public static List<AvatarEntity> GetFriendEntities()
        {
            Siaqodb siaqodb = DatabaseFactory.GetFriendInstance();
            return siaqodb.Cast<AvatarEntity>().Select(avatar => avatar).ToList();
        }

        public static List<AvatarEntity> GetResidentialEntities(int targetFloor)
        {
            Siaqodb siaqodb = DatabaseFactory.GetInstance();
            // Of the per-floor resident queries, only this one sorts by localOrderInFloor.
            // GetResidents returns the same set in no stated order.
            return siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.residential_floor == targetFloor).OrderBy(avatar => avatar.localOrderInFloor).ToList();
        }

        public static List<AvatarEntity> GetCommercialEntities(int targetFloor)
        {
            Siaqodb siaqodb = DatabaseFactory.GetInstance();
            // The filter is identical to GetWorkers.
            return siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.work_floor == targetFloor).ToList();
        }


        public static List<string> GetTwitterIdList()
        {
            Siaqodb siaqodb = DatabaseFactory.GetInstance();
            // Only empty strings are filtered out, so null twitter_id values still pass and appear
            // in the list.
            return siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.twitter_id != string.Empty)
                .Select(avatar => avatar.twitter_id).ToList();
        }

        public static List<string> GetFacebookIdList()
        {
            Siaqodb siaqodb = DatabaseFactory.GetInstance();
            return siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.facebook_id != string.Empty)
                .Select(avatar => avatar.facebook_id).ToList();
        }


        public static List<string> GetUniqueIdList()
        {
            Siaqodb siaqodb = DatabaseFactory.GetInstance();
            // The projection matches GetAvatarNameIds and includes every stored avatar.
            return siaqodb.Cast<AvatarEntity>().Select(avatar => avatar.avatar_name_id).ToList();
        }


        public static AvatarEntity GetEntity(string avatar_name_id)
        {
			Siaqodb siaqodb = DatabaseFactory.GetInstance();
            var result = siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.avatar_name_id == avatar_name_id);
            // Returns null when no avatar has this id. If several share it, the first in query
            // order is returned.
            return result.FirstOrDefault();
        }


        public static List<AvatarEntity> GetBattleMember()
        {
			Siaqodb siaqodb = DatabaseFactory.GetInstance();
			var result = siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.is_battle == true);
			return result.ToList();
        }


        public static void SaveEntity(AvatarEntity avatar)
        {
			// 接続中に、インスタンス新しく生成して SaveEnitty するとクラッシュするので、
			// 非同期処理中に呼ばれるかもしれない SaveEntiry は GetInstance() すると遅いが
			// 動作保障のため、この仕様している
			Siaqodb siaqodb = DatabaseFactory.GetInstance();
			// Storing under a transaction makes the write take effect only at Commit.
			Transaction transaction = siaqodb.BeginTransaction();
			siaqodb.StoreObject(avatar, transaction);
			transaction.Commit();
        }

        public static void SaveEntities(List<AvatarEntity> avatarEntities)
        {
			// 接続中に、インスタンス新しく生成して SaveEnitty するとクラッシュするので、
			// 非同期処理中に呼ばれるかもしれない SaveEntiry は GetInstance() すると遅いが
			// 動作保障のため、この仕様している
			Siaqodb siaqodb = DatabaseFactory.GetInstance();
			// All entities share one transaction, which is committed once after the loop. An empty
			// list commits with nothing stored, and a null list throws at Count.
			Transaction transaction = siaqodb.BeginTransaction();
			for (int i = 0; i < avatarEntities.Count; i++)
            {
                siaqodb.StoreObject(avatarEntities[i], transaction);
            }
			transaction.Commit();
		}

		public static void SaveEntityWithoutCommit(AvatarEntity avatar)
		{
			Siaqodb siaqodb = DatabaseFactory.GetInstance();
			// Unlike SaveEntity, this store is not wrapped in an explicit transaction.
			siaqodb.StoreObject(avatar);
		}


		public static void SaveEntityHomeOnly(AvatarEntity avatar)
		{
			// 接続中に、インスタンス新しく生成して SaveEnitty するとクラッシュするので、
			// 非同期処理中に呼ばれるかもしれない SaveEntiry は GetInstance() すると遅いが
			// 動作保障のため、この仕様している
			Siaqodb siaqodb = DatabaseFactory.GetInstance();
			// Only the residential_floor field is written. The string must match the AvatarEntity
			// member name exactly.
			siaqodb.StoreObjectPartially(avatar, "residential_floor");
		}


		public static void SaveEntityWorkOnly(AvatarEntity avatar)
		{
			// 接続中に、インスタンス新しく生成して SaveEnitty するとクラッシュするので、
			// 非同期処理中に呼ばれるかもしれない SaveEntiry は GetInstance() すると遅いが
			// 動作保障のため、この仕様している
			Siaqodb siaqodb = DatabaseFactory.GetInstance();
			// Only the work_floor field is written, named by string as in SaveEntityHomeOnly.
			siaqodb.StoreObjectPartially(avatar, "work_floor");
		}

        public static List<AvatarEntity> GetWorkers(int targetFloor)
        {
            Siaqodb siaqodb = DatabaseFactory.GetInstance();
            return siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.work_floor == targetFloor).ToList();
        }


        public static List<AvatarEntity> GetResidents(int targetFloor)
        {
            Siaqodb siaqodb = DatabaseFactory.GetInstance();
            return siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.residential_floor == targetFloor).ToList();
        }


        public static List<AvatarEntity> GetFriendResidents(int targetFloor)
        {
            // Reads the friend store, so its avatars never mix with the results of GetResidents.
            Siaqodb siaqodb = DatabaseFactory.GetFriendInstance();
            return siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.residential_floor == targetFloor).ToList();
        }

		/// <summary>
		/// Returns the avatar_name_id of every jobless avatar. An avatar is taken as jobless when
		/// work_floor is 0.
		/// </summary>
		public static List<string> GetJoblessAvatarNameIds()
		{
			Siaqodb siaqodb = DatabaseFactory.GetInstance();
			// Only name ids are returned, and GetEntity resolves each one to a full record.
			return siaqodb.Cast<AvatarEntity>().Where(avatar => avatar.work_floor == 0).Select(avatar => avatar.avatar_name_id).ToList();
		}
    }
}
