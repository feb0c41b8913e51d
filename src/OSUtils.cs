/*
 * Static helpers that return Unity's data folder path and the system language name; ResetBadge,
 * RemoveFile, RemoveAllGIFs and ShareItem have empty bodies and return without acting.
 */
using UnityEngine;

public class OSUtils
{
    public static void ResetBadge() 
    { 
    }

    public static string GetPathToBestMomentsFolder()
    {
        // Returns Application.dataPath as is, not a subfolder of it.
        return Application.dataPath;
    }

    public static void RemoveFile(string pathToFile) 
    {
    }
    public static void RemoveAllGIFs(string pathToFolder)
    {
    }

    public static void ShareItem(string pathToFile, string subject, string text)
    {
    }

    public static string GetCurrentSystemLanguage()
    {
        // ToString on the SystemLanguage enum yields the member name, such as "English", not a
        // language code.
        return Application.systemLanguage.ToString();
    }
}
