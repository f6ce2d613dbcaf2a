/*
 * Inspector fields for screen capture: Folder, File, Scale, UseCount and a private Count.
 */
using UnityEngine;

public class ScreenCapture : MonoBehaviour
{
    public bool UseCount;
    public int Scale = 1;
    public string Folder = @"D:\";
    public string File = "Capture";

    int Count = 0;
}
