/*
 * Queues image requests aimed at a RawImage or a SpriteNormalizer and handles them one at a time.
 * The URL decides the route: "jar:file" URLs are read through WWW in a coroutine, other URLs with
 * "://" are fetched over HTTP with BestHTTP, and anything else is read as a local file. Every
 * completion path, success or failure, ends in NextTask, which dequeues the next request or clears
 * the busy flag when the queue is empty. _currentTask holds the request in flight and is read by
 * each completion handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

public class ImagesLoader : Singleton<ImagesLoader>
{
    /// <summary>
    /// Created by Init, which both LoadImg overloads call before enqueueing.
    /// </summary>
    private Queue<ImgLoaderTask> _tasks;

    /// <summary>
    /// True while a request is in flight. New requests are then only queued, and the running chain
    /// reaches them through NextTask.
    /// </summary>
    private bool _isDownloadingNow;
    private ImgLoaderTask _currentTask;

    private void Init()
    {
        if (_tasks == null)
        {
            _tasks = new Queue<ImgLoaderTask>();
        }
    }

    /// <summary>
    /// An empty URL, the literal text "null" or a missing or destroyed image is dropped without
    /// being queued.
    /// </summary>
    public void LoadImg(string url, RawImage image)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        if (!image)
        {
            return;
        }

        if(url.Equals("null"))
            
        {
            return;
        }

        Init();
        var loaderTask = new ImgLoaderTask(url, image, null);
        _tasks.Enqueue(loaderTask);

        Debug.Log("LoadImg add: " + url + ", _isDownloadingNow: " + _isDownloadingNow);
        // The chain is started only when idle; otherwise the request waits its turn.
        if (!_isDownloadingNow)
        {
            NextTask();
        }
    }

    /// <summary>
    /// Same filtering as the RawImage overload; disableCache affects only HTTP requests.
    /// </summary>
    public void LoadImg(string url, SpriteNormalizer normalizer, bool disableCache = false)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        if (!normalizer)
        {
            return;
        }

        if (url.Equals("null"))
        {
            return;
        }

        Init();
        var loaderTask = new ImgLoaderTask(url, null, normalizer, disableCache);
        _tasks.Enqueue(loaderTask);

        if (!_isDownloadingNow)
        {
            NextTask();
        }
    }

    private void NextTask()
    {
        if (_tasks.Count > 0)
        {
            _isDownloadingNow = true;
            _currentTask = _tasks.Dequeue();

            // This check comes before the "://" one because a "jar:file" URL also contains "://";
            // swapping them would send such URLs to HTTP.
            if (_currentTask.Url.Contains("jar:file"))
            {
                StartCoroutine(LoadFromDiskWWW(_currentTask.Url));
            }
            else if (_currentTask.Url.Contains("://"))
            {
                DownloadImage(_currentTask.Url, _currentTask.DisableCache);
            }
            else
            {
                LoadFromDisk(_currentTask.Url);
            }
        }
        else
        {
            _isDownloadingNow = false;
        }
    }


    void DownloadImage(string url, bool disableCache = false)
    {
        // A task with neither target is skipped without sending a request.
        if (_currentTask.Image != null || _currentTask.Normalizer != null)
        {
            var request = new HTTPRequest(new Uri(url), ImageDownloaded);
            // Both the connect timeout and the total timeout are three seconds.
            request.Timeout = new TimeSpan(0, 0, 3);
            request.ConnectTimeout = new TimeSpan(0, 0, 3);
            if (disableCache)
            {
                request.DisableCache = true;
            }
            request.Send();

        }
        else
        {
            NextTask();
        }
    }

    /// <summary>
    /// The texture goes to whichever targets the current task has. On an error or a missing texture
    /// nothing is assigned, but the queue still advances.
    /// </summary>
    IEnumerator LoadFromDiskWWW(string url)
    {
        var data = new WWW(url);
        yield return data;

        if (string.IsNullOrEmpty(data.error) && data.texture)
        {
            if (_currentTask.Image)
            {
                _currentTask.Image.texture = data.texture;
            }

            if (_currentTask.Normalizer)
            {
                _currentTask.Normalizer.Normalize(data.texture);
            }
        }
        data.Dispose();

        NextTask();
    }

    /// <summary>
    /// A read failure is logged and the queue moves on. The 4x4 size is replaced by the decoded
    /// image's size when LoadImage succeeds.
    /// </summary>
    private void LoadFromDisk(string url)
    {
        byte[] bytes;
        try
        {
            bytes = File.ReadAllBytes(url);
        }
        catch (Exception e)
        {
            JDebug.LogError("Error loading avatar from disk: " + e.Message);
            NextTask();
            return;
        }
        var tex = new Texture2D(4, 4, TextureFormat.RGB24, false, false);
        tex.LoadImage(bytes);

        if (tex)
        {
            if (_currentTask.Image)
            {
                _currentTask.Image.texture = tex;
            }

            if (_currentTask.Normalizer)
            {
                _currentTask.Normalizer.Normalize(tex);
            }
        }

        NextTask();
    }

    /// <summary>
    /// Three outcomes: a request that did not finish is logged and skipped, a finished response
    /// with an unsuccessful status is logged and skipped, and a successful response is decoded to a
    /// texture and handed to the targets.
    /// </summary>
    void ImageDownloaded(HTTPRequest request, HTTPResponse responce)
    {
        if (request.State != HTTPRequestStates.Finished)
        {
            if (responce != null)
            {
                JDebug.LogError(string.Format("Error downloading avatar. state: {0}, status code: {1}, text: {2}", request.State, responce.StatusCode, responce.DataAsText != null ? responce.DataAsText: "null"));
            }
            else
            {
                JDebug.LogError(string.Format("Error downloading avatar. state: {0}, responce is null", request.State));
            }

            NextTask();
            return;
        }

        // Reaching here means the request finished with a response; IsSuccess then checks its HTTP
        // status.
        if (!responce.IsSuccess)
        {
            JDebug.LogError("Error downloading avatar responce. Success is false");
            NextTask();
            return;
        }

        Texture2D tex = request.Response.DataAsTexture2D;

        if (tex != null)
        {
            if (_currentTask.Image != null)
            {
                _currentTask.Image.texture = tex;
            }

            if (_currentTask.Normalizer != null)
            {
                _currentTask.Normalizer.Normalize(tex);
            }
        }
        else
        {
            JDebug.LogError("Error downloading avatar responce. Success is true, but texture is null");
        }

        NextTask();
    }

    /// <summary>
    /// One queued request: the URL, the target LoadImg set (the other is null), and whether HTTP
    /// caching is bypassed.
    /// </summary>
    public struct ImgLoaderTask
    {
        public string Url;
        public RawImage Image;
        public SpriteNormalizer Normalizer;
        public bool DisableCache;

        public ImgLoaderTask(string url, RawImage image, SpriteNormalizer normalizer, bool disableCache = false)
        {
            Url = url;
            Image = image;
            Normalizer = normalizer;
            DisableCache = disableCache;
        }
    }
}
