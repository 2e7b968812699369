/*
 * Writes text to a file, replacing any existing file of that name.
 */
using UnityEngine;
using System.IO;

public static class FileWriter {

    public static void Write(string fileName, string text)
    {
        StreamWriter writer;

        // An existing file is logged and deleted first, and WriteLine appends a line break.
        if (File.Exists(fileName))
        {
            Debug.Log(fileName + " already exists.");
            File.Delete(fileName);
        }

        writer = File.CreateText(fileName);
        writer.WriteLine(text);
        writer.Close();
    }
}
