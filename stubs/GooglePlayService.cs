// Stands in for Google Play Games services, which can't be had here: it prints the leaderboard call
// and the achievement progress that it reckons from the saved level data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePlayService
{
    public static GooglePlayService instance = new GooglePlayService();

    public void ShowLeaderborad()
    {
        Console.WriteLine("Google Play: shows the leaderboard");
    }

    public void StarsAchievement()
    {
        Console.WriteLine("Google Play: stars achievement at " + Levels().Sum(level => LevelController.GetLevelData(level, 1)));
    }

    public void LevelsAchievement()
    {
        Console.WriteLine("Google Play: levels achievement at " + Levels().Count(level => LevelController.GetLevelData(level, 3) == 1));
    }

    static IEnumerable<int> Levels()
    {
        return Enumerable.Range(1, Application.levelCount - 1);
    }
}
