/*
 * Reads and writes text files under Application.persistentDataPath, passing their contents through
 * AESEncryption, so a saved file holds three decimal digits per byte. File names are appended
 * directly to the path, so callers pass them with a leading slash, as in "/PlayerStats.json".
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;

public class DataManager : Singleton<DataManager>
{

    private string path;

    // Use this for initialization
    void Awake () {
        path = Application.persistentDataPath;
    }

    public string LoadJSON(string fileName)
    {
        try
        {
            string json = File.ReadAllText(path + fileName);
            AESEncryption encryption = new AESEncryption();
            json = encryption.DecryptString(json);
            return json;
        }
        catch
        {
            // Any failure is only logged, whether a missing file, non-digit text or a decryption
            // error, and the caller gets an empty string.
            Debug.Log("Not can load from " + fileName);
        }
        return "";
    }

    public void SaveJSON(string fileName, string json)
    {
        //Encrypting json
        AESEncryption encryption = new AESEncryption();
        json = encryption.EncryptToString(json);

        // FileMode.Create replaces any existing file completely.
        using (FileStream fs = new FileStream(path + fileName, FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                try
                {
                    writer.Write(json);
                }
                catch
                {
                    Debug.Log("Not found json where you are trying to save " + json);
                }
                finally
                {
                    writer.Close();
                }
            }
        }
    }

    public bool CheckIfJsonExists(string fileName)
    {
        if (File.Exists(path + fileName))
        {
            return true;
        }
        return false;
    }
}
