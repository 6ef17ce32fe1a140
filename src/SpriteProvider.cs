/*
 * Loads a sprite from a URL through a file cache kept per URL. The public method starts a
 * coroutine on the given behaviour, and that coroutine takes the cached bytes or downloads them
 * and stores them. It then builds a sprite from the bytes and passes it to onSuccess only if
 * validate accepts it; a download error or a rejected image goes to onError instead.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class SpriteProvider
{
    public static void getFromUrlWithCacheStartegy(MonoBehaviour mb, string url, Action<Sprite> onSuccess, Action<string> onError, Func<Sprite, bool> validate)
    {
        mb.StartCoroutine(getFromUrlWithCache(url, onSuccess, onError, validate));
    }

    private static IEnumerator getFromUrlWithCache(string url, Action<Sprite> onSuccess, Action<string> onError, Func<Sprite, bool> validate)
    {
        // The escaped URL becomes part of the file name, so each distinct URL gets its own cache
        // file under persistentDataPath.
        string cache_path = Path.Combine(Application.persistentDataPath, "sprite_" + Uri.EscapeDataString(url));
        byte[] bytes;
        if (File.Exists(cache_path))
        {
            bytes = File.ReadAllBytes(cache_path);
        }
        else
        {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                onError(www.error);
                yield break;
            }
            bytes = www.bytes;
            // Bytes are cached only after a download that reported no error.
            File.WriteAllBytes(cache_path, bytes);
        }

        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        if (!validate(sprite))
        {
            // The cached copy of a rejected image is removed, so a later call downloads it again
            // instead of failing on the same file.
            File.Delete(cache_path);
            onError("image not valid: " + url);
            yield break;
        }
        onSuccess(sprite);
    }
}
