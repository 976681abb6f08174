/*
 * Maps remote resource URLs to a cache folder named remoteData beside the data folder, and decides
 * for each resource whether the cached copy can be used or must be downloaded again. A URL's local
 * path keeps its directory part, with "http:/" removed and colons turned into underscores. Save
 * writes downloaded bytes to that path, and CheckAndModify and GetExtendPath compare the cached
 * file's creation time with the resource's createTime string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Diy3DPlugIn.SignalMessage;
using EngineRoom;
using HomeTypeCore;
using UnityEngine;
/// <summary>
/// 本地文件操作类
/// </summary>
public class LocalFilesController
{
    public LocalFilesController()
    {
    }

    /// <summary>
    /// 保存文件
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="url"></param>
    public void Save(byte[] bytes, string url)
    {
        // The directory is created if needed and an existing file is overwritten; on any failure
        // the error is logged and a partly written file is deleted, ignoring errors from the
        // delete.
        try
        {
            FileInfo fi = new FileInfo(url);
            string filename = fi.Name;
            string path = ParseDirectories(url);
            using (FileStream fs = new FileStream(path + filename, FileMode.Create))
            {
                fs.Write(bytes, 0, bytes.Length);
                fs.Flush();
                fs.Close();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            try { File.Delete(GetLocalFilePath(url)); } catch { }
        }
    }

    /// <summary>
    /// 本地路经
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private string GetLocalFilePath(string url)
    {
        FileInfo fi = new FileInfo(url);
        string filename = fi.Name;
        // A URL with scheme http, host h, port 8080 and path /a/b.png has the file name b.png; the
        // rest becomes /h_8080/a/, giving remoteData/h_8080/a/b.png under the folder above the
        // data folder.
        string path = Application.dataPath + "/../remoteData" + url.Replace(filename, string.Empty).Replace("http:/", string.Empty).Replace(":", "_");
        return path + filename;
    }
    private string GetDirectories(string url)
    {
        FileInfo fi = new FileInfo(url);
        string filename = fi.Name;
        string path = Application.dataPath + "/../remoteData" + url.Replace(filename, string.Empty).Replace("http:/", string.Empty).Replace(":", "_");
        return path;
    }

    private string ParseDirectories(string url)
    {
        DirectoryInfo di = new DirectoryInfo(GetDirectories(url));

        if (!di.Exists)
            di.Create();

        // Returns the path as built, ending in a separator, so Save can append the file name
        // directly.
        return di.ToString();
    }

    /// <summary>
    /// modify集合，用这个方法进行剪切
    /// </summary>
    /// <param name="ids"></param>
    public void CheckAndModify(ref List<ImageData> ids)
    {
        foreach (ImageData imageData in ids)
        {
            //本地路经
            string iconLocalPath = GetLocalFilePath(imageData.icon);
            FileInfo iconFileInfo = new FileInfo(iconLocalPath);
            string dragIconLocalPath = GetLocalFilePath(imageData.dragIcon);
            FileInfo dragIconFileInfo = new FileInfo(dragIconLocalPath);
            string modelURLlLocalPath = GetLocalFilePath(imageData.modelURL);
            FileInfo modelURLlFileInfo = new FileInfo(modelURLlLocalPath);
            
            

            // Local copies are used only when icon, drag icon and model all exist and the model
            // file is newer than createTime, or createTime is empty; then all three fields point
            // to local files. Otherwise the item keeps its remote URLs and is flagged for update.
            // DateTime.Parse throws on an unparsable createTime.
            if (//图片存在，并且创建时间晚于远程文件
                modelURLlFileInfo.Exists 
                && (string.IsNullOrEmpty(imageData.createTime) || modelURLlFileInfo.CreationTime > DateTime.Parse(imageData.createTime))
                && iconFileInfo.Exists
                && dragIconFileInfo.Exists)
            {
                imageData.icon = iconLocalPath;
                imageData.dragIcon = dragIconLocalPath;
                imageData.modelURL = modelURLlLocalPath;
            }
            else //需要更新进行替换，替换信息放进 更新数组 中
            {
                imageData.update = true;
            }
        }
    }
    /// <summary>
    /// 返回远程资源路径或者本地路径
    /// </summary>
    /// <param name="lp"></param>
    /// <param name="requireUpdate"></param>
    /// <returns></returns>
    public string GetExtendPath(LoadParams lp, out bool requireUpdate)
    {
        // The cache lookup uses the URL after it is resolved for the current platform.
        string url = Utility.ResolveURL(lp.url, Database.platformType);

        requireUpdate = false;
        //本地路经
        string localPath = GetLocalFilePath(url);
        FileInfo localFileInfo = new FileInfo(localPath);
        // A cached file is used when createTime is empty or the file was created after it;
        // otherwise the resolved remote URL is returned with requireUpdate set to true.
        if (string.IsNullOrEmpty(lp.createTime) && localFileInfo.Exists)
        {
            url = localPath;
        }
        else if (!string.IsNullOrEmpty(lp.createTime) && localFileInfo.Exists && localFileInfo.CreationTime > DateTime.Parse(lp.createTime))//图片存在，并且创建时间晚于远程文件
        {
            url = localPath;
        }
        else //需要更新进行替换，替换信息放进 更新数组 中
        {
            requireUpdate = true;
        }

        return url;
    }
}
