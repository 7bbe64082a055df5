/*
 * Fetches a file fully into memory with UnityWebRequest inside a coroutine, then writes it to a
 * destination path in 20480-byte chunks, one chunk per frame, and raises a progress text event
 * after each chunk. The completion event is raised whether the file already existed, the request
 * failed or the file was written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using UnityEngine.UI;
using Newtonsoft.Json;
using UniRx;
using QFramework;
using UnityEngine.Events;

public class DownLoadFile
{
    private const string url = "http://192.168.0.196/HotFixAssetBandle/";
    private const string http = "http://192.168.0.117/indieAdmin/";
    internal static event Action<string> OnDownloadProgressEvent;//下载进度
    internal static event Action OnUnZipCompletedEvent;//解压完成
    internal static event Action OnDownloadCompleteEvent;//下载完成

    public static IEnumerator DownLoadUnity(string url,string desFileName)
    {
        // Removing before adding keeps Debuglog subscribed once, however many times the coroutine
        // is started.
        OnDownloadProgressEvent -= Debuglog;
        OnDownloadProgressEvent += Debuglog;
        string path = url ;
        // An existing destination file skips the request entirely, but the completion event below
        // still fires.
        if (!File.Exists(desFileName))
        {
            UnityWebRequest request = UnityWebRequest.Get(path);
            yield return request.SendWebRequest();
            if (!request.isHttpError && !request.isNetworkError)
            {
                int packLength = 20480;
                // The whole body is already in memory, so the chunked copy only spreads disk
                // writes and progress reports over frames; a 50000-byte body is written as 20480,
                // 20480 and 9040 bytes over three frames.
                byte[] dataSource = request.downloadHandler.data;
                int nReadSize = 0;
                byte[] nbytes = new byte[packLength];
                using (FileStream fs = new FileStream(desFileName, System.IO.FileMode.OpenOrCreate, FileAccess.ReadWrite))  // 创建写入文件
                {
                    using (Stream netStream = new MemoryStream(dataSource))
                    {
                        nReadSize = netStream.Read(nbytes, 0, packLength);
                        while (nReadSize > 0)
                        {
                            fs.Write(nbytes, 0, nReadSize);
                            nReadSize = netStream.Read(nbytes, 0, packLength);

                            // fs.Length is the number of bytes written so far, divided by 1024
                            // twice to give megabytes, which the F format shows with two decimals.
                            double currentM = fs.Length * 1.0 / 1024 / 1024;
                            double downloadM = dataSource.Length * 1.0 / 1024 / 1024;
                            string ss = string.Format("已下载 {0:F}M / {1:F}M", currentM, downloadM);
                            OnDownloadProgressEvent?.Invoke(ss);
                            Debug.Log(ss);
                            yield return null;
                        }
                    }
                }
            }
            request.Dispose();
        }
        // Reached after a failed request too, because the error check above guards only the write.
        if (OnDownloadCompleteEvent != null)
        {
            Debug.Log("download  finished");
            OnDownloadCompleteEvent();
        }
    }
    public static void Debuglog(string ss)
    {
        Debug.Log(ss);
    }
}
