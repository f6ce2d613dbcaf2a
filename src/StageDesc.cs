/*
 * Stage layout read by GamePlay: each SectorGroup adds Repeat sectors, each picked at random from
 * Sectors.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class SectorGroup
{
    public int Repeat = 1;
    public List<SectorDesc> Sectors = new List<SectorDesc>();
}

public class StageDesc : MonoBehaviour
{
    public List<SectorGroup> Groups = new List<SectorGroup>();
}
