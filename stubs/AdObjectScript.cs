// Stands in for the ad service (an ad network), which can't be had here: it keeps one loaded ad and
// prints when it shows it.
using System;

public class AdObjectScript
{
    public static AdObjectScript instance = new AdObjectScript();

    public bool isClear = true;

    public void PrepareAD()
    {
        isClear = false;
    }

    public void ShowAD()
    {
        if (!isClear)
            Console.WriteLine("ads: shows the loaded ad");
        isClear = true;
    }
}
