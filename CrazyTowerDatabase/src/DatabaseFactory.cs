/*
 * Opens and caches two Siaqodb databases under the app's persistent data folder, one in "Database"
 * for the user and one in "DatabaseTemp" for a friend, creating each folder on first use. Each
 * getter returns its cached handle and opens it only when the field is null. The close methods
 * close the handle and clear the field, so the next get reopens it. The switch methods close both
 * handles and then reopen only the chosen one.
 */
using UnityEngine;
using Sqo;
using GameTables;
using System.IO;
namespace CrazyTowerDatabase
{
    public class DatabaseFactory
    {
        public static string siaqodbPath;
        public static string siaqodbPathFriend;
        static Siaqodb instance;
        static Siaqodb friendInstance;

        public static Siaqodb GetInstance()
        {

            if (instance == null)
            {
                // The license is set before each new Siaqodb is built, so it runs again after
                // every close and reopen.
                SiaqodbConfigurator.SetLicense("YOUR_SIAQODB_LICENSE_KEY");
                siaqodbPath = Application.persistentDataPath + "/Database/";
                if (!Directory.Exists(siaqodbPath))
                {
                    Directory.CreateDirectory(siaqodbPath);
                }
                instance = new Siaqodb(siaqodbPath);

            }
            return instance;
        }
        public static Siaqodb GetFriendInstance()
        {

            if (friendInstance == null)
            {
                SiaqodbConfigurator.SetLicense("YOUR_SIAQODB_LICENSE_KEY");
                siaqodbPathFriend = Application.persistentDataPath + "/DatabaseTemp/";
                if (!Directory.Exists(siaqodbPathFriend))
                {
                    Directory.CreateDirectory(siaqodbPathFriend);
                }
                friendInstance = new Siaqodb(siaqodbPathFriend);

            }
            return friendInstance;
        }
        public static void CloseDatabase() {
            if (instance != null) {
                instance.Close();
                // Clearing the field is what lets GetInstance open a fresh handle instead of
                // returning the closed one.
                instance = null;
            }
        }
        public static void CloseFriendDatabase() {
            if (friendInstance != null) {
                friendInstance.Close();
                friendInstance = null;
            }
        }
        public static void SwitchToFriendDatabase() {
            // Both handles are closed first, so after a switch only the chosen database is open.
            CloseDatabase();
            CloseFriendDatabase();
            GetFriendInstance();
        }
        public static void  SwitchToUserDatabase() {
            CloseDatabase();
            CloseFriendDatabase();
            GetInstance();
        }
   
    }
}
