/*
 * Keeps the local database folder under persistentDataPath backed up as three rotating zip
 * generations, restores those generations into the folder, and moves save data to and from a
 * server. CompressSavedFile moves generation 1 to 2 and 0 to 1, then zips every .esqo and .esqr
 * file into a new generation 0, and UploadSaveFileCoroutine posts that zip. DownloadSaveFile
 * writes a downloaded zip over generation 0 and has ExtractZip(0) unpack it. ExtractZip keeps a
 * .clone copy of each file it overwrites, so RecoverUserData can put the old files back when the
 * archive fails to read, and RetryGameInstance moves to older generations on automatic retries.
 * Friend data uses its own folder and zip and is unpacked by ExtractFriendZip. filePath must be
 * set by Start before any path is built; Awake and DeleteIndexRelatedFiles call Start themselves
 * while it is still empty.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using LitJson;
using ICSharpCode.SharpZipLib.Zip;


/// <summary>
/// 基本的にPersistentDataPath以下で処理させたい
/// </summary>
public class SaveFileManager : MonoBehaviour
{
    /// <summary>
    /// インスタンス
    /// </summary>
    public static SaveFileManager Instance;

    /// <summary>
    /// 保存に利用するファイルパス
    /// </summary>
    private string filePath = string.Empty;

    /// <summary>
    /// ローカルDBに保存しているファイル郡
    /// </summary>
    private string[] filenames;

    /// <summary>
    /// フレンドの住人を見に行ったユーザーのローカルDBに保存しているファイル郡
    /// </summary>
    private string[] friendFilenames;

    /// <summary>
    /// ファイルを保存するパス
    /// </summary>
    private string friendFilePath = string.Empty;

    /// <summary>
    /// 圧縮に利用するファイル郡
    /// </summary>
    private string[] indexRelatedFiles = new string[3];

    /// <summary>
    /// 現在参照しているZipファイル
    /// </summary>
    private string exportZipFileName = string.Empty;

    /// <summary>
    /// ユーザーのセーブファイル
    /// </summary>
    private string exportZipFileNameDN = "/outputFiles.zip";

    /// <summary>
    /// 最新世代のユーザーのセーブファイル
    /// </summary>
    private string exportZipFileName0 = "/outputFiles_0.zip";

    /// <summary>
    /// 1世代前のユーザーのセーブファイル
    /// </summary>
    private string exportZipFileName1 = "/outputFiles_1.zip";

    /// <summary>
    /// 2世代前のユーザーのセーブファイル
    /// </summary>
    private string exportZipFileName2 = "/outputFiles_2.zip";

    /// <summary>
    /// フレンドのセーブファイル
    /// </summary>
    private string exportFriendZipFileName = "/friendOutputFiles.zip";

    /// <summary>
    /// ゲームテーブルアバターファイル名
    /// </summary>
    private readonly string FILENAME_AVATAR_TABLE = "GameTables.AvatarEntity.GameTables.esqo";

    /// <summary>
    /// ゲームテーブルフロアファイル名
    /// </summary>
    private readonly string FILENAME_FLOOR_TABLE = "GameTables.FloorEntity.GameTables.esqo";

    /// <summary>
    /// ゲームテーブルミセルファイル名
    /// </summary>
    private readonly string FILENAME_MISCELL_TABLE = "GameTables.MiscellEntity.GameTables.esqo";

    /// <summary>
    /// ゲームテーブル住居ファイル名
    /// </summary>
    private readonly string FILENAME_RESIDENTIAL_TABLE = "GameTables.ResidentialFloorEntity.GameTables.esqo";

    /// <summary>
    /// ゲームテーブル勤務ファイル名
    /// </summary>
    private readonly string FILENAME_WORK_TABLE = "GameTables.WorkFloorEntity. GameTables.esqo";

    /// <summary>
    /// Siaqodbインデックスファイル名
    /// </summary>
    private readonly string FILENAME_INDEX_INFO = "/indexinfo.esqo";

    /// <summary>
    /// Siaqodb生データファイル名
    /// </summary>
    private readonly string FILENAME_RAWDATA = "/rawdata.esqr";

    /// <summary>
    /// Siaqodb生データ情報ファイル名
    /// </summary>
    private readonly string FILENAME_RAWDATA_INFO = "/rawdatainfo.esqo";

    /// <summary>
    /// 復元用ファイル枝番
    /// </summary>
    private readonly string CLONE_FILE_SUFFIX = ".clone";

    /// <summary>
    /// フレンドの読み込み元作成テーブル名
    /// </summary>
    private string[] friendTableFiles = new string[5];

    /// <summary>
    /// Input/OutputStream用のバッファ容量
    /// </summary>
    private readonly int BUFFER_SIZE = 8192;

    /// <summary>
    /// Siaqodb拡張名1
    /// </summary>
    private readonly string SIAQODB_FILE_EXTENTION1 = ".esqo";

    /// <summary>
    /// Siaqodb拡張名2
    /// </summary>
    private readonly string SIAQODB_FILE_EXTENTION2 = ".esqr";

    /// <summary>
    /// ファイルの整合性状態
    /// </summary>
    public bool IsFileSafe = true;

    // 外部参照
    public static string exportZipFileName0WithPath = string.Empty;

    /// <summary>
    /// 復元回数
    /// </summary>
    private static int CurrentRecoveryDataSeq;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // The first instance to wake becomes Instance; a later instance still runs the rest of its
        // own Awake but does not replace the static reference.
        if (Instance == null)
        {
            Instance = this;
        }

        // インスタンスが生成される位置によって、予期しないnullになってしまうことの対策
        if (string.IsNullOrEmpty(filePath))
        {
            // Calling Start here sets filePath before exportZipFileName0WithPath is built from it
            // below. Unity still calls Start itself later if the component is enabled, and that
            // call repeats the same assignments and directory listing.
            this.Start();
        }

        // Other classes read this static copy of the generation 0 path; it is set in every Awake,
        // so it holds the path of the instance that woke last.
        exportZipFileName0WithPath = filePath + exportZipFileName0;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        filePath = string.Empty;
        friendFilePath = string.Empty;

        // ゲームデータフォルダ
        filePath = Application.persistentDataPath + "/Database";

        // フレンドゲームデータフォルダ
        friendFilePath = Application.persistentDataPath + "/DatabaseTemp";
        // The Database folder must already exist, because Directory.GetFiles throws if it does
        // not; only the friend folder is created below. This listing is a snapshot that ExtractZip
        // and RecoverUserData later rely on, and only CompressSavedFile refreshes it.
        filenames = Directory.GetFiles(filePath);

        // Siaqodb関連ファイル
        indexRelatedFiles[0] = filePath + this.FILENAME_INDEX_INFO;
        // Full paths of the index and raw data files that DeleteIndexRelatedFiles removes before
        // each compression.
        indexRelatedFiles[1] = filePath + this.FILENAME_RAWDATA;
        indexRelatedFiles[2] = filePath + this.FILENAME_RAWDATA_INFO;

        // フレンドゲームテーブルに存在するファイル名
        friendTableFiles[0] = this.FILENAME_AVATAR_TABLE;
        // Unlike indexRelatedFiles, these are bare file names with no folder in front.
        friendTableFiles[1] = this.FILENAME_FLOOR_TABLE;
        friendTableFiles[2] = this.FILENAME_MISCELL_TABLE;
        friendTableFiles[3] = this.FILENAME_RESIDENTIAL_TABLE;
        friendTableFiles[4] = this.FILENAME_WORK_TABLE;
        // Creating the friend folder here means RemoveFriendData can list it and
        // DownloadFriendSaveFile can write into it without checking first.
        if (!Directory.Exists(friendFilePath))
        {
            Directory.CreateDirectory(friendFilePath);
        }
    }

    /// <summary>
    /// 保存しているデータを圧縮する
    /// </summary>
    private void CompressSavedFile(bool isJewelPurchased=false)
    {
        // Listed again so that database files created since Start are included in the archive.
        filenames = Directory.GetFiles(filePath);

        // 2世代前があれば削除する
        FileInfo info = new FileInfo(filePath + exportZipFileName2);
        // At most three zips are kept. Example: with _0, _1 and _2 present, _2 is deleted, _1
        // becomes _2, _0 becomes _1, and a fresh _0 is written. The delete has to come first
        // because File.Move throws when the target file already exists.
        if (info.Exists)
        {
            // A read-only file cannot be deleted, so the attribute is cleared first; the clones
            // and backups below are handled the same way.
            if ((info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                info.Attributes = FileAttributes.Normal;
            }

            info.Delete();
        }

        // 世代をひとつずらすためのコピーと削除
        if (File.Exists(filePath + exportZipFileName1))
        {
            File.Move(filePath + exportZipFileName1, filePath + exportZipFileName2);
        }

        // 最新世代があるか判定し、あればexportZipFileName1に退避する
        if (File.Exists(filePath + exportZipFileName0))
        {
            File.Move(filePath + exportZipFileName0, filePath + exportZipFileName1);
        }

        // After this, exportZipFileName names generation 0, which UploadSaveFileCoroutine reads
        // right after calling this method.
        exportZipFileName = exportZipFileName0;

        // 最新世代を作成する
        using (ZipOutputStream stream = new ZipOutputStream(File.Create(filePath + exportZipFileName)))
        {
            byte[] buffer = new byte[BUFFER_SIZE];
            // These files are deleted before the loop. If filenames still lists them, the
            // File.Exists check below skips them, so they never go into the archive.
            this.DeleteIndexRelatedFiles();
            foreach (string f in filenames)
            {
                // Files are matched by suffix, so a leftover name ending in .clone is skipped
                // along with every other non-database file.
                if (!f.EndsWith(SIAQODB_FILE_EXTENTION1) && !f.EndsWith(SIAQODB_FILE_EXTENTION2))
                {
                    continue;
                }

                if (!File.Exists(f))
                {
                    continue;
                }

                string cloneFile = f + CLONE_FILE_SUFFIX;

                // Entries are stored under the bare file name, so the archive is flat and
                // extraction writes them straight into filePath.
                ZipEntry entry = new ZipEntry(Path.GetFileName(f));
                entry.DateTime = DateTime.Now;
                stream.PutNextEntry(entry);
                // A clone left over from an earlier run is removed, because File.Copy does not
                // overwrite. FileInfo.Delete does nothing when the file is absent.
                FileInfo oldCloneInfo = new FileInfo(cloneFile);
                if (oldCloneInfo.Exists && ((oldCloneInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
                {
                    oldCloneInfo.Attributes = FileAttributes.Normal;
                }

                oldCloneInfo.Delete();

                // エンティティが格納されているデータベースファイルを、本体からコピーしてファイル名を修正する
                File.Copy(f, cloneFile);

                // ここでは出力先履歴fclon～のfile名は使われないので、適当にreaderのインスタンスが被らないように(保存ファイルを壊さないように)する
                using (FileStream s = File.OpenRead(cloneFile))
                {
                    // The clone is copied into the current entry in 8192-byte chunks until Read
                    // returns 0; that last pass writes a zero-length block.
                    int bytesRead;
                    do
                    {
                        bytesRead = s.Read(buffer, 0, buffer.Length);
                        stream.Write(buffer, 0, bytesRead);
                    }
                    while (bytesRead > 0);
                }

                FileInfo cloneInfo = new FileInfo(cloneFile);
                if (cloneInfo.Exists && ((cloneInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
                {
                    cloneInfo.Attributes = FileAttributes.Normal;
                }

                // The clone only serves as the read source for this entry and is removed once it
                // has been copied.
                cloneInfo.Delete();
            }

            // Finish writes the zip's central directory. Disposing the stream at the end of the
            // using block also closes the underlying file.
            stream.Finish();
            stream.Close();
        }
    }

    /// <summary>
    /// 保存しているZipファイルの整合性を試す
    /// </summary>
    private void ExtractZip(int generation = 0)
    {
        // 世代によって戻すパスを変更する
        if (generation == 0)
        {
            // Generations 0, 1 and 2 map to _0, _1 and _2. A missing zip, or any other generation
            // number, returns without extracting anything and without loading a scene.
            if (File.Exists(filePath + exportZipFileName0))
            {
                exportZipFileName = exportZipFileName0;
            }
            else
            {
                return;
            }
        }
        else if (generation == 1)
        {
            if (File.Exists(filePath + exportZipFileName1))
            {
                exportZipFileName = exportZipFileName1;
            }
            else
            {
                return;
            }
        }
        else if (generation == 2)
        {
            if (File.Exists(filePath + exportZipFileName2))
            {
                exportZipFileName = exportZipFileName2;
            }
            else
            {
                return;
            }
        }
        else
        {
            // 全世代がだめだった時点で、起動しないようにしてサーバーからダウンロードし直してもらう
            return;
        }

        string path = filePath + exportZipFileName;
        bool error = false; // IsFileSafeはDatabaseAccessor参照で、初期化しなきゃいけないのでここで使わない
        if (!File.Exists(path))
        {
            return;
        }

        // Each entry overwrites the file of the same name in filePath. The existing file is first
        // copied to a .clone so RecoverUserData can restore it if a later entry fails.
        using (ZipInputStream stream = new ZipInputStream(File.OpenRead(path)))
        {
            try
            {
                ZipEntry entry;
                while ((entry = stream.GetNextEntry()) != null)
                {
                    if (!entry.IsDirectory)
                    {
                        string name = Path.GetFileName(entry.Name);
                        string entryPath = this.filePath + "/" + entry.Name;
                        // An entry is skipped if its file name is empty or if its path resolves
                        // outside filePath, for example through a ../ segment.
                        if (name != string.Empty && this.IsInsideFolder(this.filePath, entryPath))
                        {
                            if (File.Exists(entryPath))
                            {
                                // The original is copied aside and then deleted, so File.Create
                                // below starts from an empty file.
                                File.Copy(entryPath, entryPath + CLONE_FILE_SUFFIX);
                                File.Delete(entryPath);
                            }

                            using (FileStream outputFile = File.Create(entryPath))
                            {
                                int bytesRead = BUFFER_SIZE;
                                byte[] data = new byte[BUFFER_SIZE];
                                while (true)
                                {
                                    // ZipInputStream.Read returns 0 at the end of the current
                                    // entry, not of the whole archive. That ends this inner loop,
                                    // and GetNextEntry then moves on to the next entry.
                                    bytesRead = stream.Read(data, 0, data.Length);
                                    if (bytesRead > 0)
                                    {
                                        outputFile.Write(data, 0, bytesRead);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (ICSharpCode.SharpZipLib.SharpZipBaseException)
            {
                // Only zip format errors are caught here. In that case the clones replace the
                // files already overwritten, and no cleanup or scene load follows.
                error = true;

                // 復元するかはUI側でハンドリングする
                this.RecoverUserData();
            }
        }

        if (!error)
        {
            // On success the clones are no longer needed. They are looked up by the names in
            // filenames, the listing taken by the last Start or CompressSavedFile.
            foreach (string f in filenames)
            {
                FileInfo info = new FileInfo(f + CLONE_FILE_SUFFIX);
                if (info.Exists && ((info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
                {
                    info.Attributes = FileAttributes.Normal;
                }

                info.Delete();
            }

            // DBを読み込む前にするので、ここでこの処理を行う
            Application.LoadLevel(4);
        }
    }

    /// <summary>
    /// 保存しているZipファイルの整合性を試す
    /// IsFileSafeのためのもの
    /// </summary>
    private void TryExtractZip()
    {
        // Unpacks whichever zip exportZipFileName last named, without making clones or loading a
        // scene. A zip format error only clears IsFileSafe; nothing in this class sets it back to
        // true.
        string path = filePath + exportZipFileName;
        if (!File.Exists(path))
        {
            return;
        }

        using (ZipInputStream stream = new ZipInputStream(File.OpenRead(path)))
        {
            try
            {
                ZipEntry entry;
                while ((entry = stream.GetNextEntry()) != null)
                {
                    if (!entry.IsDirectory)
                    {
                        string name = Path.GetFileName(entry.Name);
                        string entryPath = this.filePath + "/" + entry.Name;
                        if (name != string.Empty && this.IsInsideFolder(this.filePath, entryPath))
                        {
                            using (FileStream outputFile = File.Create(entryPath))
                            {
                                int bytesRead = BUFFER_SIZE;
                                byte[] data = new byte[BUFFER_SIZE];
                                while (true)
                                {
                                    bytesRead = stream.Read(data, 0, data.Length);
                                    if (bytesRead > 0)
                                    {
                                        outputFile.Write(data, 0, bytesRead);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (ICSharpCode.SharpZipLib.SharpZipBaseException)
            {
                IsFileSafe = false;
            }
        }
    }

    /// <summary>
    /// Uploads the save file.
    /// </summary>
    /// <returns>The save file.</returns>
    public IEnumerator UploadSaveFile(bool isJewelPurchased=false)
    {
        // Starting the inner coroutine on this MonoBehaviour and yielding it makes the caller wait
        // until the upload finishes or stops early.
        yield return StartCoroutine(UploadSaveFileCoroutine(isJewelPurchased));
    }

    /// <summary>
    /// 外部からZipファイルを作成しサーバーにアップロードする
    /// </summary>
    /// <returns>IEnumerator</returns>
    private IEnumerator UploadSaveFileCoroutine(bool isJewelPurchased=false)
    {
        // 念のためデータを圧縮する
        this.CompressSavedFile(isJewelPurchased);
        // The zip just written is read back through WWW with a file URL to get its bytes; if that
        // read fails, the coroutine ends without uploading.
        WWW localFile = new WWW("file:///" + filePath + exportZipFileName);

        // www読み込みが終わるまで待つ
        yield return localFile;
        if (localFile.error == null)
        {
        }
        else
        {
            yield break;
        }
        
        // ゲームデータベースにあるユーザーGUID(ユーザーデバイス統合ID)を取得する
        // フレンドゲームデータベースからではユーザーのGUID情報は取得できない
        string guid = CrazyTowerDatabaseHelper.UserGUID;
        // The cached GUID is used first, and the database is queried only when it is empty; with
        // no GUID at all, nothing is uploaded.
        if (string.IsNullOrEmpty(guid))
        {
            guid = CrazyTowerDatabaseHelper.Instance.SelectGUID();
            if (string.IsNullOrEmpty(guid))
            {
                yield break;
            }
        }
        
        // フォームの生成とクエリの追加
        WWWForm postForm = new WWWForm();

        // ダウンロード時にはユーザーの引き継ぎキー(ユーザーデバイス統合ID)になる
        postForm.AddField("ctid", guid);
        // The generation 0 bytes are posted in the field data under the fixed name
        // outputFiles.zip, next to the ctid field.
        postForm.AddBinaryData("data", localFile.bytes, "outputFiles.zip");
        WWW request = new WWW(Constants.URLs.user_file_save_url, postForm);
        yield return request;

        // 結果の送信
        if (request.error == null)
        {
            // The time is stored as the text of DateTime.ToBinary, so a reader has to parse it as
            // a long and pass it to DateTime.FromBinary. It is only written when the request
            // succeeds.
            PlayerPrefs.SetString("LastUploadTime", DateTime.Now.ToBinary().ToString());
            PlayerPrefs.Save();
        }
        else
        {
            // 失敗すると直前のアップロードファイルでダウンロードされるためここでは未処理
        }
    }

    /// <summary>
    /// 保存していたファイルを置き換える
    /// </summary>
    /// <param name="response">The WWW download response.</param>
    public void ReplaceSavedFile(WWW response)
    {
        // Public entry point that does exactly what DownloadSaveFile does.
        this.DownloadSaveFile(response);
    }

    /// <summary>
    /// サーバーからセーブファイルをダウンロードする
    /// </summary>
    /// <param name="response">The WWW download response.</param>
    private void DownloadSaveFile(WWW response)
    {
        if (response.error == null)
        {
            // The download replaces the newest generation, which ExtractZip(0) reads.
            if (File.Exists(filePath + exportZipFileName0))
            {
                File.Delete(filePath + exportZipFileName0);
            }

            // Unlike CompressSavedFile, nothing is rotated: the old generation 0 is replaced, and
            // _1 and _2 stay as they were.
            FileStream fos = new FileStream(filePath + exportZipFileName0, FileMode.Create, FileAccess.Write);
            fos.Write(response.bytes, 0, response.bytes.Length);
            fos.Close();

            // ファイル上書き前に対象のテーブルをドロップ
            CrazyTowerDatabaseHelper.Instance.DropAllTables();
            // On success this loads scene index 4. On a zip format error it restores the clones
            // instead, and by then the tables have already been dropped.
            this.ExtractZip(0);
        }
        else
        {
            // 復帰できないので、リトライだろうけど無視できる範疇
        }
    }

    /// <summary>
    /// フレンドのセーブファイルをダウンロードする
    /// </summary>
    /// <param name="response">The WWW download response.</param>
    public void DownloadFriendSaveFile(WWW response)
    {
        if (response.error == null)
        {
            // The previous friend zip is replaced rather than rotated, so only one friend archive
            // exists at a time.
            if (File.Exists(friendFilePath + exportFriendZipFileName))
            {
                File.Delete(friendFilePath + exportFriendZipFileName);
            }

            FileStream fos = new FileStream(friendFilePath + exportFriendZipFileName, FileMode.Create, FileAccess.Write);
            fos.Write(response.bytes, 0, response.bytes.Length);
            fos.Close();
            // Scene index 5 is loaded only if extraction finishes without a zip format error.
            this.ExtractFriendZip();
        }
        else
        {
            // 復帰できないので、リトライだろうけど無視できる範疇
        }
    }

    /// <summary>
    /// フレンドのデータ保存用フォルダへZipファイルを解凍する
    /// </summary>
    private void ExtractFriendZip()
    {
        string path = friendFilePath + exportFriendZipFileName;
        bool error = false;
        if (!File.Exists(path))
        {
            return;
        }

        using (ZipInputStream stream = new ZipInputStream(File.OpenRead(path)))
        {
            try
            {
                ZipEntry entry;
                while ((entry = stream.GetNextEntry()) != null)
                {
                    // Directory entries are not checked with IsDirectory here; their empty file
                    // name makes them skip the same way. Existing files are simply deleted, with
                    // no clone to restore from.
                    string name = Path.GetFileName(entry.Name);
                    string entryPath = this.friendFilePath + "/" + entry.Name;
                    if (!string.IsNullOrEmpty(name) && this.IsInsideFolder(this.friendFilePath, entryPath))
                    {
                        if (File.Exists(entryPath))
                        {
                            File.Delete(entryPath);
                        }

                        using (FileStream outputFile = File.Create(entryPath))
                        {
                            int bytesRead = BUFFER_SIZE;
                            byte[] data = new byte[BUFFER_SIZE];
                            while (true)
                            {
                                bytesRead = stream.Read(data, 0, data.Length);
                                if (bytesRead > 0)
                                {
                                    outputFile.Write(data, 0, bytesRead);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (ICSharpCode.SharpZipLib.SharpZipBaseException)
            {
                // 読み込み失敗
                CrazyTowerDatabaseHelper.Instance.DisplayError();
                // Files extracted before the failing entry stay in the friend folder until
                // RemoveFriendData clears it.
                error = true;
            }
        }

        if (!error)
        {
            // 読み込み成功
            Application.LoadLevel(5);
        }
    }

    /// <summary>
    /// パスが指定フォルダ以下にあるかを判定する
    /// </summary>
    private bool IsInsideFolder(string baseFolder, string targetPath)
    {
        // Trimming and then appending exactly one separator makes the prefix test exact. With base
        // /data/Database, a path in /data/DatabaseTemp does not start with /data/Database/, while
        // /data/Database/rawdata.esqr does.
        string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // GetFullPath resolves .. segments, so an entry name such as ../x ends up outside the base
        // and is rejected.
        string fullPath = Path.GetFullPath(targetPath);
        // The comparison is ordinal and case-sensitive, so a path that differs from the base only
        // in letter case counts as outside.
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// 注：利用するまえのデータが残る可能性はある。その場合はReplaceを行う
    /// </summary>
    public void RecoverUserData()
    {
        // Only names in the filenames listing are restored. Each one with a .clone beside it is
        // replaced by the clone and the clone is removed; files without a clone are left as they
        // are.
        foreach (string f in filenames)
        {
            string cloneFile = f + CLONE_FILE_SUFFIX;

            // 枝番クローンファイルが存在するなら置き換える
            if (File.Exists(cloneFile))
            {
                // File.Copy does not overwrite, so the current file has to be deleted before the
                // clone is copied over it.
                File.Delete(f);
                File.Copy(cloneFile, f);
                File.Delete(cloneFile);
            }
        }
    }

    /// <summary>
    /// フレンドのデータを削除する
    /// </summary>
    public void RemoveFriendData()
    {
        // Deletes every file directly in the friend folder; subfolders and their contents are left
        // alone.
        friendFilenames = Directory.GetFiles(friendFilePath);
        foreach (string s in friendFilenames)
        {
            if (File.Exists(s))
            {
                File.Delete(s);
            }
        }
    }

    /// <summary>
    /// サーバーからダウンロードしたデータのバージョンステータスを取得する
    /// </summary>
    /// <param name="provText">整合性確認中に保存されたファイルの中身</param>
    /// <returns>statusがversionならば0、それ以外は1、解析失敗ならば-1</returns>
    public int TryToParseJson(string provText)
    {
        // The result stays -1 only if reading throws; any text that reads through returns 0 or 1.
        int ret = -1;
        
        try
        {
            // json文字列をオブジェクトにパースする
            JsonReader reader = new JsonReader(provText);
            string status = string.Empty;
            while (reader.Read())
            {
                // Tokens are scanned flat rather than by structure, so any token whose text is
                // status is treated as the key and the next token as its value, and the last match
                // wins. For example, {"status":"version"} gives 0, {"status":"ok"} gives 1, and
                // text with no status key also gives 1.
                string tokenText = reader.Value != null ? reader.Value.ToString() : string.Empty;
                if (tokenText.Equals("status"))
                {
                    reader.Read();
                    // If the token after status has no value, such as a JSON null or the start of
                    // an object, ToString throws and the method returns -1.
                    status = reader.Value.ToString();
                }
            }

            // "status":"version"なら0
            if (status.Equals("version"))
            {
                ret = 0;
            }
            else
            {
                ret = 1;
            }
        }
        catch (Exception)
        {
            ret = -1;
        }
        
        return ret;
    }

    /// <summary>
    /// SiaqodbIndex関連ファイルを削除する
    /// ゲーム内にあるファイルは招待専用：圧縮時に利用するファイル郡
    /// .esqrは生データファイル
    /// </summary>
    public void DeleteIndexRelatedFiles()
    {
        // This lets other classes call the method before Start has run; Start sets filePath and
        // the same three paths.
        if (string.IsNullOrEmpty(filePath))
        {
            this.Start();
        }

        // Siaqodb関連ファイル
        indexRelatedFiles[0] = filePath + this.FILENAME_INDEX_INFO;
        indexRelatedFiles[1] = filePath + this.FILENAME_RAWDATA;
        indexRelatedFiles[2] = filePath + this.FILENAME_RAWDATA_INFO;

        // Missing files are skipped, so calling this a second time changes nothing.
        for (int i = 0; i < indexRelatedFiles.Length; i++)
        {
            FileInfo info = new FileInfo(indexRelatedFiles[i]);
            if (info.Exists)
            {
                if ((info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    info.Attributes = FileAttributes.Normal;
                }

                info.Delete();
            }
        }
    }

    /// <summary>
    /// 保存しているファイルを復元しリトライする
    /// true：自動リトライ時のみ利用する。
    /// 引数の世代は、自動リトライ時に利用するため3世代の確認を行う
    /// </summary>
    /// <param name="generation">対象とする世代(0～2)</param>
    /// <param name="isAutoRetry">自動リトライ</param>
    public void RetryGameInstance(int generation, bool isAutoRetry = false)
    {
        // CurrentRecoveryDataSeq is static, so the auto retry count survives scene loads and new
        // instances. Each auto retry extracts the next older generation (1, then 2); the third
        // finds none after the drop, and further auto retries do nothing.
        if (isAutoRetry)
        {
            // 自動リトライ動作時
            if (CurrentRecoveryDataSeq < 3)
            {
                CurrentRecoveryDataSeq = CurrentRecoveryDataSeq + 1;


                CrazyTowerDatabaseHelper.Instance.DropAllTables();
                this.ExtractZip(CurrentRecoveryDataSeq);
            }
            else
            {
                // 3世代だめだったら何もしない(リトライさせる機会を上げて表示動作(今までと同じ)させる)
            }
        }
        else
        {
            // タイトル復帰失敗的なくだりで、戻るリトライ以外の行動をしたときに利用する
            // 整合性がとれている全世代のファイルを利用可能とする
            CrazyTowerDatabaseHelper.Instance.DropAllTables();
            // Tables are dropped first. If generation is outside 0 to 2, nothing is extracted
            // after the drop.
            this.ExtractZip(generation);
        }
    }

    /// <summary>
    /// セーブしている全てのバックアップデータを削除する
    /// </summary>
    public void RemoveBackupData()
    {
        // 2世代前があれば削除する
        FileInfo info = new FileInfo(filePath + exportZipFileName2);
        // After all three zips are deleted, ExtractZip and RetryGameInstance have nothing left to
        // restore, and GetSavedFileInfo reports MinValue for every slot.
        if (info.Exists)
        {
            if ((info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                info.Attributes = FileAttributes.Normal;
            }

            info.Delete();
        }

        // 1世代前があれば削除する
        FileInfo info2 = new FileInfo(filePath + exportZipFileName1);
        if (info2.Exists)
        {
            if ((info2.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                info2.Attributes = FileAttributes.Normal;
            }

            info2.Delete();
        }

        // 最新世代のファイルがあれば削除する
        FileInfo info3 = new FileInfo(filePath + exportZipFileName0);
        if (info3.Exists)
        {
            if ((info3.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                info3.Attributes = FileAttributes.Normal;
            }

            info3.Delete();
        }
    }

    /// <summary>
    /// 外部からセーブファイルの状況を取得する
    /// </summary>
    /// <returns>ファイル情報</returns>
    public DateTime[] GetSavedFileInfo()
    {
        // Indexes 0, 1 and 2 hold the local creation times of _0, _1 and _2, and DateTime.MinValue
        // marks a missing file.
        DateTime[] datetimes = new DateTime[3];
        if (File.Exists(filePath + exportZipFileName0))
        {
            datetimes[0] = File.GetCreationTime(filePath + exportZipFileName0);
        }
        else
        {
            datetimes[0] = DateTime.MinValue;
        }

        if (File.Exists(filePath + exportZipFileName1))
        {
            datetimes[1] = File.GetCreationTime(filePath + exportZipFileName1);
        }
        else
        {
            datetimes[1] = DateTime.MinValue;
        }

        if (File.Exists(filePath + exportZipFileName2))
        {
            datetimes[2] = File.GetCreationTime(filePath + exportZipFileName2);
        }
        else
        {
            datetimes[2] = DateTime.MinValue;
        }

        return datetimes;
    }

    /// <summary>
    /// ファイルの整合性確認のコルーチン
    /// </summary>
    /// <returns>IEnumerator</returns>
    public IEnumerator IsFileSafeCoroutine()
    {
        yield return null;
    }
}
