/*
 * Sector data for GamePlay. Count obstacles are drawn by a Chance-weighted pick over
 * ObstacleGroups, where a Selector group repeats its one chosen obstacle and a Random group draws
 * anew.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Util;

public enum ObstacleGroupType { Selector, Random }
[Serializable]
public class ObstacleGroup
{
    public ObstacleGroupType Type = ObstacleGroupType.Selector;
    public List<Obstacle> Obstacles = new List<Obstacle>();

    public Obstacle Selected;
    public int Chance = 100;    
}

public class SectorDesc : MonoBehaviour
{
    public int Count = 10;
    public List<ObstacleGroup> ObstacleGroups = new List<ObstacleGroup>();
}
