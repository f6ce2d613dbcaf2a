/*
 * Serializable holder of three strings named ID, Param and Value.
 */
using UnityEngine;

[System.Serializable]
public class ModifyValues
{
    public string ID;
    public string Param;
    public string Value;
}
