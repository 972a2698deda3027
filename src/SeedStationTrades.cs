/*
 * Holds the fixed seed station recipes, each taking two item stacks and giving one item stack.
 * SeedStationUI walks this list in order, and an entry's position in it is the index sent to the
 * server when that row's Trade button is pressed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain data holder; the IDs are item IDs that the UI also uses to index GameManager's item list
/// for icons.
/// </summary>
public class SeedStationTrade
{
    public string name;
    public int input1ID;
    public int input1Amount;
    public int input2ID;
    public int input2Amount;
    public int outputID;
    public int outputAmount;

    public SeedStationTrade(string name, int input1ID, int input1Amount,
        int input2ID, int input2Amount, int outputID, int outputAmount)
    {
        this.name = name;
        this.input1ID = input1ID;
        this.input1Amount = input1Amount;
        this.input2ID = input2ID;
        this.input2Amount = input2Amount;
        this.outputID = outputID;
        this.outputAmount = outputAmount;
    }
}

public static class SeedStationData
{
    /// <summary>
    /// Reading one entry: Frog Hood needs 10 of item 560 plus 1 of item 167 and gives 1 of item
    /// 572.
    /// </summary>
    public static List<SeedStationTrade> trades = new List<SeedStationTrade>()
    {
        // name,              in1ID, in1Amt, in2ID, in2Amt, outID, outAmt
        new SeedStationTrade("Voidstrike Hair",   560, 25,  167, 1, 591, 1),
        new SeedStationTrade("PunkPulse Hair",    560, 25,  167, 5, 592, 1),
        new SeedStationTrade("Frog Hood",         560, 10,  167, 1, 572, 1),
        new SeedStationTrade("Midnight Cape",     560, 300, 167, 1, 585, 1),
        new SeedStationTrade("Apple Head",        560, 50,  167, 1, 549, 1), 
        new SeedStationTrade("Golden Pickaxe",    560, 500, 167, 1, 144, 1),
        new SeedStationTrade("Hammer Of Midas",   560, 250, 167, 1, 643, 1),
        new SeedStationTrade("Sentinel Wings",    560, 100, 167, 1, 644, 1),
        new SeedStationTrade("Royale Crown",      560, 75,  167, 1, 645, 1),
    };
}
