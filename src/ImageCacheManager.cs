/*
 * Stores downloaded image bytes as files under persistentDataPath/imgcache, naming each file after
 * its URL reduced to lowercase letters and digits. saveImageCache writes a file, isUrlInCache
 * checks for one, and getImageCache reads it back and can notify a GameObject. An empty array
 * means nothing was found. One instance survives scene loads, and later copies remove their
 * component.
 */
using UnityEngine;
using System.IO;
using Ionic.Zip;

public class ImageCacheManager : MonoBehaviour
{

    static ImageCacheManager instance = null;
    public static ImageCacheManager Instance { get { return instance; } }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);

            Debug.Log("Destroy ImageCacheManager instance !");

            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
    }

    public string getFilename(string url){return Txt2Alphanumeric(url);}

    /// <summary>
    /// Is the url in cache ?
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public bool isUrlInCache(string url)
    {
        string filename = getFilename(url);

        // A URL with no letters or digits gives an empty name, which would only point at the
        // folder, so it counts as not cached.
        if (filename == string.Empty)
            return false;

        return File.Exists(Application.persistentDataPath + "/imgcache/" + filename);
    }

    /// <summary>
    /// Add image in cache
    /// </summary>
    /// <param name="url"></param>
    /// <param name="b"></param>
    public void saveImageCache(string url, byte[] b)
    {
        // Empty data is logged and nothing is written, so no empty file is ever created in the
        // cache.
        if (b.Length == 0)
        {
            Debug.LogError("Photo vide");
            return;
        }

        // The folder is created on the first save, because FileStream cannot create missing
        // directories.
        if (!Directory.Exists(Application.persistentDataPath + "/imgcache/"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/imgcache/");
        }

        // FileMode.Create overwrites any image saved earlier under the same name.
        WriteFully(Application.persistentDataPath + "/imgcache/" + getFilename(url), b);
    }

    /// <summary>
    /// Get image from cache
    /// </summary>
    /// <param name="url"></param>
    /// <param name="targetNotify"></param>
    /// <param name="callbackFunction"></param>
    /// <returns></returns>
    public byte[] getImageCache(string url, GameObject targetNotify, string callbackFunction)
    {
        if (string.IsNullOrEmpty(url))
            return new byte[0];

        if (isUrlInCache(url))
        {
            string filename = getFilename(url);

            // This repeats the empty-name check that isUrlInCache already made.
            if (filename == string.Empty)
                return new byte[0];

            byte[] imageData;

            using (System.IO.FileStream fs = System.IO.File.OpenRead(Application.persistentDataPath + "/imgcache/" + filename))
            {
                imageData = ReadFully(fs);
            }

            if (targetNotify != null)
            {
                // The callback fires only on a cache hit, after the bytes are read, and is ignored
                // if no component handles it.
                targetNotify.SendMessage(callbackFunction, SendMessageOptions.DontRequireReceiver);
            }

            return imageData;
        }

        return new byte[0];
    }

    public static byte[] ReadFully(Stream input)
    {
        // Copies in 16 KB chunks until Read returns 0, so streams of any length and partial reads
        // are handled.
        byte[] buffer = new byte[16 * 1024];
        using (MemoryStream ms = new MemoryStream())
        {
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, read);
            }
            return ms.ToArray();
        }
    }

    public static void WriteFully(string path, byte[] bytes)
    {
        using (FileStream SourceStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
        {
            SourceStream.Write(bytes, 0, bytes.Length);
        }
    }

    public static string Txt2Alphanumeric(string Text)
    {
        if (Text == null)
            return string.Empty;
        System.Text.StringBuilder str = new System.Text.StringBuilder();
        // Trims and lowercases first, then keeps only a-z and 0-9; for example " Img_01.PNG "
        // becomes "img01png".
        string strLowerCase = Text.Trim().ToLower();
        foreach (char value in strLowerCase)
        {
            if ("abcdefghijklmnopqrstuvwxyz1234567890".Contains(value.ToString()))
            {
                str.Append(value);
            }
        }
        return str.ToString();
    }
}
