/*
 * Keeps the live SaveData as a singleton and stores it as AES-encrypted JSON in
 * persistentDataPath/save.dat. Awake builds defaults with Init first. When no file exists, on
 * Android it looks in an older files directory and loads any save found there into those defaults,
 * then writes a new file with Save and reads it back with Load. Save serializes with JsonUtility
 * and encrypts with a 128-bit key derived from a fixed passphrase and a random salt, using a fresh
 * IV each time. It writes three blocks, salt, IV and ciphertext, each preceded by its length. Load
 * reverses this and merges the result through SaveData.Set.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class SaveDataManager : Singleton<SaveDataManager>
{
    /// <summary>
    /// Passphrase given to the PBKDF2 key derivation on both save and load.
    /// </summary>
    private static readonly string key = "SAVE_DATA_KEY_PLACEHOLDER";
    /// <summary>
    /// Set in Awake; Load and Save both depend on it.
    /// </summary>
    private static string savePath;

    [SerializeField]
    private SaveData m_SaveData;

    public static SaveData GetSaveData()
    {
        return Singleton<SaveDataManager>.GetInstance().m_SaveData;
    }

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad();

        savePath = Application.persistentDataPath + "/save.dat";

        // Defaults are built before loading, so Set merges onto arrays already sized from the
        // current master tables.
        m_SaveData = new SaveData();
        m_SaveData.Init();

        if (!File.Exists(savePath))
        {
            // Android NookでUnityのバグ？バージョンアップで保存場所がかわり、セーブデータが飛ぶ。
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        using (AndroidJavaObject context = obj_Activity.Call<AndroidJavaObject>("getFilesDir"))
                        {
                            string path = context.Call<string>("getCanonicalPath") + "/save.dat";
                            // savePath is pointed at the old location only for this Load and then
                            // restored, so the Save that follows writes to the new location.
                            if (File.Exists(path))
                            {
                                // 古い方のフォルダにファイルがあれば、
                                // 新しい方にコピー.
                                string tmp = savePath;
                                savePath = path;
                                Load();      // セーブデータの読み出し
                                savePath = tmp;
                            }
                        }
                    }
                }
            }

            // 保存する.
            Save();
        }

        // Load opens with FileMode.Open, so it runs after any missing file has been written by
        // Save.
        Load();    // セーブデータの読み出し
    }

    public static void Load()
    {
        using (FileStream fs = new FileStream(savePath, FileMode.Open, FileAccess.Read))
        {
            using (BinaryReader br = new BinaryReader(fs))
            {
                // Reads the blocks in the same order and with the same Int32 length prefixes that
                // Save writes.
                byte[] salt = br.ReadBytes(br.ReadInt32());
                byte[] iv = br.ReadBytes(br.ReadInt32());
                byte[] data = br.ReadBytes(br.ReadInt32());

                string result;

                Decrypto(data, salt, iv, out result);

                SaveData loadData = JsonUtility.FromJson<SaveData>(result);
                Singleton<SaveDataManager>.GetInstance().m_SaveData.Set(loadData);
            }
        }
    }

    public static void Save()
    {
        byte[] data;
        byte[] salt;
        byte[] iv;

        string saveStr = JsonUtility.ToJson(Singleton<SaveDataManager>.GetInstance().m_SaveData);

        Encrypto(out data, out salt, out iv, saveStr);

        using (FileStream fs = new FileStream(savePath, FileMode.Create, FileAccess.Write))
        {
            using (BinaryWriter bw = new BinaryWriter(fs))
            {
                bw.Write(salt.Length);
                bw.Write(salt);
                bw.Write(iv.Length);
                bw.Write(iv);
                bw.Write(data.Length);
                bw.Write(data);
            }
        }
    }

    private static void Encrypto(
       out byte[] data, out byte[] salt, out byte[] iv, string json
    )
    {
        using AesManaged aes = CreateAesManaged();

        using Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(key, 16, 1000);
        // Rfc2898DeriveBytes creates a random 16-byte salt and runs 1000 iterations. Sixteen bytes
        // of output match the 128-bit KeySize.
        aes.Key = deriveBytes.GetBytes(16);
        aes.GenerateIV();
        iv = aes.IV;
        salt = deriveBytes.Salt;

        byte[] jsonBytes = Encoding.UTF8.GetBytes(json);

        using ICryptoTransform encryptor = aes.CreateEncryptor();
        using (var encrypted = new MemoryStream())
        {
            using (var cs = new CryptoStream(encrypted, encryptor, CryptoStreamMode.Write))
            {
                cs.Write(jsonBytes, 0, jsonBytes.Length);
                // FlushFinalBlock writes the PKCS7 padding block before the ciphertext is copied
                // out.
                cs.FlushFinalBlock();

                //暗号化されたデータを取り出す。
                data = encrypted.ToArray();
            }
        }
    }

    private static void Decrypto(
            byte[] data, byte[] salt, byte[] iv, out string json
        )
    {
        using AesManaged aes = CreateAesManaged();

        using Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(key, salt, 1000);
        // The stored salt and the same iteration count reproduce the key used by Encrypto.
        aes.Key = deriveBytes.GetBytes(16);
        aes.IV = iv;


        using ICryptoTransform decryptor = aes.CreateDecryptor();
        using (MemoryStream stream = new MemoryStream(data))
        {
            using (CryptoStream cs = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
            {
                // Plaintext is never longer than the padded ciphertext, so data.Length bytes is
                // enough. Unfilled trailing bytes stay zero, and Trim('\0') removes them.
                byte[] jsonBytes = new byte[data.Length];
                cs.ReadAtLeast(jsonBytes, jsonBytes.Length, false);

                json = Encoding.UTF8.GetString(jsonBytes).Trim('\0');
            }
        }
    }

    /// <summary>
    /// Encrypto and Decrypto both build their cipher here, so the block size, key size, mode and
    /// padding always match.
    /// </summary>
    private static AesManaged CreateAesManaged()
    {
        AesManaged aes = new AesManaged();
        aes.BlockSize = 128;
        aes.KeySize = 128;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }
}
