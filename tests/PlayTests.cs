/*
 * Plays the game end to end through Game, which takes a save folder and saved entries, accepts
 * text commands such as tap, wait, drag, pause and key, and answers each one with a text dump of
 * the screen. Values are read out of that dump with regular expressions through Number and
 * Numbers. Cast returns every screen of one throw, and the tests search those screens for the
 * first or last one showing a state. With nothing saved, money starts at 120, and the claim and
 * upgrade checks add to or subtract from that.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

/// <summary>What a player does, each run through the example as a user runs it.</summary>
public class PlayTests
{
    /// <summary>
    /// Maps each hooked fish kind to the price shown beside it, so a hook holding small, big and
    /// shell should total 5 + 25 + 15 = 45.
    /// </summary>
    static readonly Dictionary<string, int> Score = new Dictionary<string, int> { ["small"] = 5, ["middle"] = 10, ["big"] = 25, ["shell"] = 15 };

    [Fact]
    public void StartRestoresTheSavedValuesAndTheIdleBackgroundCycles()
    {
        // Each string after the folder is one saved entry, with key and value split by a tab.
        var game = new Game(null, "Money\t500", "Length\t50", "Strength\t4", "Offline\t2", "ISLIS\t1");
        string s = game.Screen;
        Assert.Contains("MoneyText: $500", s);
        Assert.Contains("gameLength/value: 50m", s);
        // Length costs run 120 at 30m, 151 at 40m and 190 at 50m, so this checks the cost at the
        // third level.
        Assert.Contains("gameLength/cost: $190", s);
        Assert.Contains("gameStrength/value: 4Fish", s);
        Assert.Contains("gameoffline/value: +$2$/min", s);
        // The ISLIS entry restores the mute, and 50m gives 6 pieces against 4 at 30m and 5 at 40m.
        Assert.Contains("volume: 0; pieces: 6;", s);
        string Sprite(string screen) => Regex.Match(screen, @"startBGImage: \[(\w+)\]").Groups[1].Value;
        // While idle, the background sprite changes within half a second.
        Assert.NotEqual(Sprite(s), Sprite(game.Send("wait 0.5")));
    }

    [Fact]
    public void CastPlaysTheRodFramesThenLowersTheLineCountingMetres()
    {
        var game = new Game();
        Assert.Contains("startBGImage: [paogan", game.Send("tap butkaiguan"));
        int metres = Number(game.Send("wait 1"), @"MIText: (\d+)m");
        // The metre count grows from one second to the next while the line goes down.
        Assert.True(Number(game.Send("wait 1"), @"MIText: (\d+)m") > metres);
        Assert.Contains("jiexian: [jiexian]", game.Screen);
        // At the default length the line reaches the bottom within four seconds, and then the
        // metre label and the line sprite go and bubbles appear.
        string bottom = game.Send("wait 2");
        Assert.DoesNotContain("MIText", bottom);
        Assert.DoesNotContain("jiexian", bottom);
        Assert.True(Number(bottom, @"bubbles: (\d+)") > 0);
    }

    [Fact]
    public void DraggingMovesTheHookSidewaysButNotPastTheScreenEdges()
    {
        var game = new Game(null, "Strength\t20");
        game.Send("tap butkaiguan");
        int start = Number(game.Send("wait 4"), @"hook at \((-?\d+),");
        // A drag of 50 moves the hook by more than 100, and further drags are held between 300 and
        // 360 from the centre on either side.
        Assert.True(Number(game.Send("drag 50"), @"hook at \((-?\d+),") > start + 100);
        Assert.InRange(Number(game.Send("drag 1000"), @"hook at \((-?\d+),"), 300, 360);
        Assert.InRange(Number(game.Send("drag -2000"), @"hook at \((-?\d+),"), -360, -300);
    }

    [Fact]
    public void AFishTheHookTouchesHangsOnItWithItsScoreUntilTheHookIsFull()
    {
        List<string> screens = new Game().Cast();
        // With the default strength a hook holds three fish, so the first screen showing 1/3 is
        // the first catch.
        int first = screens.FindIndex(s => s.Contains("FishCountText: 1/3"));
        Match hooked = Regex.Match(screens[first], @"fish (\w+) on the hook");
        Assert.Equal(Score[hooked.Groups[1].Value], Number(screens[first], @"FishPrefab\(Clone\): \+\$(\d+)"));
        // Five screens later the price label is gone again.
        Assert.DoesNotContain("FishPrefab", screens[first + 5]);
        Assert.Contains(screens, s => s.Contains("FishCountText: 3/3"));
        Assert.Equal(3, screens.Max(s => Regex.Matches(s, "on the hook").Count));
    }

    [Fact]
    public void FishSwimTurnAtTheEdgesAndSwingOnTheHook()
    {
        List<string> screens = new Game(null, "Strength\t20").Cast();
        // Group 1 names a fish by kind and piece, group 2 is its x, and group 3 is its heading.
        List<Match> seen = screens.SelectMany(s => Regex.Matches(s, @"fish (\w+ in piece \d) at \((-?\d+), -?\d+\) swimming (\w+)")).ToList();
        var swimmers = seen.GroupBy(m => m.Groups[1].Value).ToList();
        // A fish seen at more than five x positions is moving, and one seen with both headings has
        // turned.
        Assert.Contains(swimmers, g => g.Select(m => m.Groups[2].Value).Distinct().Count() > 5);
        Assert.Contains(swimmers, g => g.Select(m => m.Groups[3].Value).Distinct().Count() == 2);
        Assert.All(seen, m => Assert.InRange(int.Parse(m.Groups[2].Value), -400, 400));
        // More than ten distinct angles on hooked fish show that they swing rather than hang
        // still.
        Assert.True(Numbers(screens, @"on the hook, turned (-?\d+)").Distinct().Count() > 10);
    }

    [Fact]
    public void BubblesRiseWhileCatchingAndAreClearedWhenTheHookStops()
    {
        List<string> screens = new Game().Cast();
        int full = screens.FindIndex(s => s.Contains("FishCountText: 3/3"));
        // Bubble counts are taken only before the hook fills, and they stay between 1 and 5.
        List<int> counts = screens.Take(full).Select(s => Number(s, @"bubbles: (\d+)")).ToList();
        Assert.InRange(counts.Max(), 1, 5);
        Assert.All(screens.Skip(full + 1), s => Assert.Contains("bubbles: 0", s));
    }

    [Fact]
    public void ReelingInTalliesTheCatchAndShowsTheClaimPanel()
    {
        List<string> screens = new Game().Cast();
        // The last screen with fish on the hook holds the whole catch, whose prices sum to the
        // total on the panel.
        string hooked = screens.Last(s => s.Contains("on the hook"));
        int total = Regex.Matches(hooked, @"fish (\w+) on the hook").Sum(m => Score[m.Groups[1].Value]);
        Assert.Contains(screens, s => s.Contains("startBGImage: [shougan"));
        Assert.Contains(screens, s => s.Contains("FishIcon: ["));
        Assert.Contains($"fens: ${total}", screens.Last());
        // Once the catch is tallied, the pieces and their fish are cleared.
        Assert.Contains("pieces: 0; fish: 0;", screens.Last());
    }

    [Fact]
    public void EveryCastCatchesAndEachClaimPaysWithAnAdEveryFifth()
    {
        var game = new Game();
        // Money starts at 120 and grows by each claim, and money += total updates the expected sum
        // inside the message.
        int money = 120;
        for (int claim = 1; claim <= 5; claim++)
        {
            int total = Number(game.Cast().Last(), @"fens: \$(\d+)");
            Assert.True(total > 0);
            // Only the fifth claim shows an interstitial.
            Assert.Equal(claim == 5, game.Send("tap Claim").Contains("[ad] interstitial shown"));
            string after = game.Send("wait 1");
            Assert.Contains($"MoneyText: ${money += total}", after);
            Assert.Contains("Gold: [gold]", after);
            Assert.Contains("button butkaiguan: interactable", after);
            Assert.DoesNotContain("fens", after);
        }
    }

    [Fact]
    public void DoubleIsEnabledOnceARewardedAdLoadedAndPaysTwice()
    {
        var game = new Game();
        string panel = game.Cast().Last();
        Assert.Contains("button ClaimPanel/butDoubleMoney: interactable", panel);
        Assert.Contains("[ad] rewarded video played to the end", game.Send("tap butDoubleMoney"));
        // Doubling pays the starting 120 plus twice the panel total.
        Assert.Contains($"MoneyText: ${120 + 2 * Number(panel, @"fens: \$(\d+)")}", game.Send("wait 1"));
    }

    [Fact]
    public void EachUpgradePaysItsCostAndUpdatesCostsAndLabels()
    {
        var game = new Game();
        Assert.Contains("MoneyText: $120", game.Screen);
        Assert.Contains("gameLength/value: 30m", game.Screen);
        Assert.Contains("volume: 1; pieces: 4;", game.Screen);
        string s = game.Send("tap gameLength");
        // The first length level costs the whole 120, leaving 0.
        Assert.Contains("MoneyText: $0", s);
        Assert.Contains("gameLength/value: 40m", s);
        Assert.Contains("gameLength/cost: $151", s);
        Assert.Contains("pieces: 5;", s);
        s = game.Send("wait 0.5");
        // With $0 left, all three upgrade buttons are disabled.
        foreach (string button in new[] { "gameLength", "gameStrength", "gameoffline" })
            Assert.Contains($"button {button}: disabled", s);

        var rich = new Game(null, "Money\t1000");
        s = rich.Send("tap gameStrength");
        // Strength and offline each cost 120 at first and 151 next, so 1000 drops to 880 and then
        // 760, and strength goes from 3 to 4 fish.
        Assert.Contains("MoneyText: $880", s);
        Assert.Contains("gameStrength/value: 4Fish", s);
        Assert.Contains("gameStrength/cost: $151", s);
        Assert.Contains("FishCountText: 0/4", s);
        s = rich.Send("tap gameoffline");
        Assert.Contains("MoneyText: $760", s);
        Assert.Contains("gameoffline/value: +$2$/min", s);
        Assert.Contains("gameoffline/cost: $151", s);
        // 760 still covers length's 120, so that button stays usable.
        Assert.Contains("button gameLength: interactable", rich.Send("wait 0.5"));
    }

    [Fact]
    public void AnUpgradeIsRefusedWhenMoneyIsShort()
    {
        // 100 is short of the 120 cost, so nothing changes and the button is disabled.
        var game = new Game(null, "Money\t100");
        string s = game.Send("tap gameLength");
        Assert.Contains("MoneyText: $100", s);
        Assert.Contains("gameLength/value: 30m", s);
        Assert.Contains("button gameLength: disabled", game.Send("wait 0.5"));
        Assert.Contains("gameLength is not interactable", game.Send("tap gameLength"));
    }

    [Fact]
    public void MuteSetsTheVolumeAndIsRestoredOnTheNextStart()
    {
        var game = new Game();
        game.Send("tap Set");
        string s = game.Send("tap IsMute");
        Assert.Contains("toggle SetGame/IsMute: on", s);
        Assert.Contains("volume: 0;", s);
        game.Close();
        // A new start on the same folder reads the saved mute.
        var again = new Game(game.Dir);
        Assert.Contains("volume: 0;", again.Screen);
        Assert.Contains("toggle SetGame/IsMute: on", again.Send("tap Set"));
        Assert.Contains("volume: 1;", again.Send("tap IsMute"));
    }

    [Fact]
    public void SettingsOpenAndCloseAndReturnOrEscapeQuitSaving()
    {
        var game = new Game();
        Assert.Contains("button SetGame/Return: interactable", game.Send("tap Set"));
        Assert.DoesNotContain("SetGame", game.Send("tap Set"));
        game.Send("tap Set");
        // Both Return and escape quit and write the current values, here the defaults of 120 money
        // and 30m length.
        Assert.EndsWith("quit", game.Send("tap Return"));
        Assert.Contains("Money\t120", File.ReadAllText(game.Prefs));
        var other = new Game();
        Assert.EndsWith("quit", other.Send("key escape"));
        Assert.Contains("Length\t30", File.ReadAllText(other.Prefs));
    }

    [Fact]
    public void PauseAndQuitSaveAndTheNextStartPaysOfflineEarnings()
    {
        // The game runs under a German locale, so the saved time stamp must still be read back
        // correctly.
        var game = new Game(null, "de_DE.UTF-8", []);
        game.Send("tap gameLength");
        game.Send("pause");
        Assert.Contains("Length\t40", File.ReadAllText(game.Prefs));
        game.SetTime(3);
        Assert.Contains("[ad] interstitial shown", game.Send("resume"));
        game.Close();
        game.SetTime(5);
        var next = new Game(game.Dir, "de_DE.UTF-8", []);
        // With SetTime(5) the offer is $5 at the one-dollar-a-minute base rate, and claiming it
        // takes money from 0 to 5.
        Assert.Contains("OfflinePlane/amount: +$5", next.Screen);
        Assert.Contains("button gameLength: disabled", next.Screen);
        string s = next.Send("tap OfflineClaim");
        Assert.Contains("MoneyText: $5", s);
        Assert.Contains("gameLength/value: 40m", s);
        Assert.DoesNotContain("OfflinePlane", s);
    }

    [Fact]
    public void OfflineDoublePlaysARewardedAdAndPaysTwice()
    {
        var game = new Game(null, Time(4));
        Assert.Contains("OfflinePlane/amount: +$4", game.Screen);
        string s = game.Send("tap butDoubleOff");
        Assert.Contains("[ad] rewarded video played to the end", s);
        // 120 plus twice the $4 offer gives 128.
        Assert.Contains("MoneyText: $128", s);
        Assert.DoesNotContain("OfflinePlane", s);
    }

    [Fact]
    public void OfflineTimeCountsEveryDayAcrossAMonthEndAndReadsAnOlderTwelveHourStamp()
    {
        // Saved on the last day of a month of 31 days, or of February: not 30 days long.
        var monthEnd = DateTime.Today.AddDays(-DateTime.Today.Day);
        // A 30-day month always follows a 31-day month, so stepping back 30 more days lands on the
        // end of that month; for example, from April 30 it reaches March 31.
        if (monthEnd.Day == 30) monthEnd = monthEnd.AddDays(-30);
        // The count covers whole days only, and at a dollar a minute it equals the offered amount.
        int minutes = (DateTime.Today - monthEnd).Days * 24 * 60;
        Assert.Contains($"OfflinePlane/amount: +${minutes}", new Game(null, Time(minutes)).Screen);

        var now = DateTime.Now;
        // The stamp is yesterday at this minute of the midnight hour, in a 12-hour form with AM or
        // PM; at 14:25 it reads 00:25 yesterday, worth 24*60 + 14*60 = 2280 minutes.
        string midnightHour = now.AddDays(-1).AddHours(-now.Hour).ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
        Assert.Contains($"OfflinePlane/amount: +${24 * 60 + now.Hour * 60}", new Game(null, "Time\t" + midnightHour).Screen);
    }

    [Fact]
    public void OfflineIncomeGrowsExponentiallyPastLevelEleven()
    {
        var game = new Game(null, "Offline\t12", Time(10));
        // Level 12 earns $14 a minute, so ten minutes offline come to 140.
        Assert.Contains("gameoffline/value: +$14$/min", game.Screen);
        Assert.Contains("OfflinePlane/amount: +$140", game.Screen);
    }
}
