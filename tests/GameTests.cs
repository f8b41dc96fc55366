/*
 * Drives the scene through text commands sent to Host and checks the states it prints and the
 * objects it leaves behind: quests and goals, fish spawning, roaming and fleeing, the enemy's
 * course, swimming, the charged dash, catching, winning, losing, pausing and the menu. Every test
 * begins in the constructor, which resets static time, quit, sound and random state and then
 * starts the scene, so tests share that state and run one at a time. Helpers look objects up
 * afresh on each use, and DashInto stages a catch by moving a fish beside the player and dashing
 * at it.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the scene "Game" does, played through the Player's commands on the engine stand-in.</summary>
public class GameTests
{
    public GameTests()
    {
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        Application.quitCalled = false;
        AudioSource.played.Clear();
        // A fixed seed makes quest choice, goals and fish placement repeat from test to test; the
        // first test reseeds itself to cover twenty rounds.
        Random.InitState(1);
        // The scene starts only after the reset, so it sees normal time and an empty sound list.
        Host.Start();
    }

    /// <summary>The states that the commands print, joined.</summary>
    private static string Run(params string[] commands) => string.Concat(commands.Select(Host.Command).ToList());

    /// <summary>
    /// Looked up on each access, so after a restart it returns the new scene's player rather than a
    /// destroyed one.
    /// </summary>
    private static PlayerMovement Player => Object.FindObjectOfType<PlayerMovement>();

    private static Rigidbody2D Body => Player.GetComponent<Rigidbody2D>();

    /// <summary>
    /// Caught fish are destroyed, so they drop out of later calls and index 0 names a fish still in
    /// play.
    /// </summary>
    private static GameObject[] Fish(fishType type) =>
        GameObject.FindGameObjectsWithTag("Fish").Where(f => f.GetComponent<FishController>().fish == type).ToArray();

    /// <summary>
    /// Entry i here lines up with questItemsGet[i] and items[i], as the goal and slot checks below
    /// rely on.
    /// </summary>
    private static QuestType[] Shown => Mission.instance.questTypes.Where(q => q.gameObject.activeSelf).ToArray();

    /// <summary>Puts the fish just beside the player, on the side away from the enemy, then a short charged dash at it.</summary>
    private static string DashInto(GameObject fish)
    {
        Vector2 at = Body.position;
        // Example: player at x 2 gives side -1, so the fish goes to x 0.8 and the aim point to x
        // -3, 5 units past it.
        float side = at.x > 0 ? -1 : 1;
        fish.transform.position = new Vector3(at.x + 1.2f * side, at.y, 0);
        // Invariant formatting keeps a dot as the decimal separator whatever the culture; the 40
        // frames give the dash time to reach the fish.
        return Run(System.FormattableString.Invariant($"aim {at.x + 5 * side} {at.y}"), "press", "hold", "release", "wait 40");
    }

    [Fact]
    public void RoundStartShowsOneOrTwoDistinctQuestsWithGoalsInRange()
    {
        for (int seed = 1; seed <= 20; seed++)
        {
            Random.InitState(seed);
            Host.Start();
            Run("wait 1");
            QuestType[] shown = Shown;
            Assert.InRange(shown.Length, 1, 2);
            Assert.Equal(shown.Length, shown.Select(q => q.fishtypes).Distinct().Count());
            int sum = 0;
            for (int i = 0; i < shown.Length; i++)
            {
                int goal = GameManager.instance.questItemsGet[i];
                (int min, int max) = shown[i].fishtypes == fishType.Barbo ? (3, 7) : shown[i].fishtypes == fishType.Esturion ? (3, 4) : (7, 11);
                Assert.InRange(goal, min, max);
                Assert.Equal(goal.ToString(), GameManager.instance.textQuestItemsGet[i].text);
                Assert.Equal("0", shown[i].text.text);
                sum += goal;
            }
            // The fish left to catch start at the sum of the goals, e.g. goals 5 and 9 give 14.
            Assert.Equal(sum, Mission.instance.remainingFish);
        }
    }

    [Fact]
    public void SpawnerFillsEachZoneWithItsFish()
    {
        Run("wait 1");
        foreach ((fishType type, string zone, int min, int max) in new[] {
            (fishType.Barbo, "ZoneNorth", 7, 10), (fishType.Esturion, "ZoneNorth", 4, 6), (fishType.Tilapia, "ZoneSouth", 11, 14) })
        {
            GameObject[] fish = Fish(type);
            Assert.InRange(fish.Length, min, max);
            Assert.All(fish, f => Assert.Equal(zone, f.transform.parent.gameObject.name));
            Assert.All(fish, f => Assert.InRange(f.transform.position.x, -12, 12));
            // The absolute y covers both zones, one band above and one below the player.
            Assert.All(fish, f => Assert.InRange(Mathf.Abs(f.transform.position.y), 9, 15));
        }
    }

    [Fact]
    public void FishRoamInTheirZoneFleeFromThePlayerAndCalmDown()
    {
        Run("wait 1");
        GameObject[] fish = GameObject.FindGameObjectsWithTag("Fish");
        Vector3[] before = fish.Select(f => f.transform.position).ToArray();
        Run("wait 600");
        // The product stays above -0.1 only when each fish faces the way it steers or is almost
        // still.
        Assert.All(fish, f => Assert.True(f.GetComponent<AIPath>().desiredVelocity.x * f.transform.localScale.x > -0.1f));
        // More than half must have moved over a unit, e.g. 13 of 25.
        Assert.True(fish.Where((f, i) => Vector2.Distance(f.transform.position, before[i]) > 1).Count() > fish.Length / 2);
        Assert.All(fish, f => Assert.InRange(Mathf.Abs(f.transform.position.y), 9, 15));

        AIPath path = fish[0].GetComponent<AIPath>();
        // Putting the fish at (3, 0), next to the player at the origin, makes it flee at speed 4
        // toward a point over 7 units away.
        fish[0].transform.position = new Vector3(3, 0, 0);
        Run("wait 1");
        Assert.Equal(4, path.maxSpeed);
        Assert.True(Vector2.Distance(path.destination, fish[0].transform.position) > 7);
        // Far from the player at (10, 14), it calms back to speed 2.
        fish[0].transform.position = new Vector3(10, 14, 0);
        Run("wait 1");
        Assert.Equal(2, path.maxSpeed);
    }

    [Fact]
    public void EnemySwimsToItsPointFacingItsMotion()
    {
        GameObject enemy = GameObject.FindGameObjectsWithTag("Enemy").Single();
        Run("wait 60");
        Assert.Equal(2, enemy.GetComponent<AIPath>().maxSpeed);
        Assert.InRange(enemy.transform.position.x, 17.9f, 18.1f);
        // A scale x of -1 faces the enemy left, the way it swims from about 18 toward 12.
        Assert.Equal(-1, enemy.transform.localScale.x);
        Run("wait 300");
        Assert.Equal(12, enemy.transform.position.x, 2);
        Assert.Equal(-1, enemy.transform.localScale.x);
    }

    [Fact]
    public void SwimmingSpeedsUpTurnsAndFlipsWhenFacingLeft()
    {
        Run("move 1 0", "wait 60");
        Assert.InRange(Body.velocity.x, 2.5f, 5);
        Assert.True(Body.position.x > 1);
        Assert.Equal(0, Body.rotation, 1);
        Assert.Equal(1, Player.transform.localScale.y);
        Assert.True(Player.bubblesParticles.gameObject.activeSelf);

        // Turning left rotates the body to 180 degrees, and the negative y scale keeps the sprite
        // upright.
        Run("move -1 0", "wait 120");
        Assert.Equal(180, Body.rotation, 1);
        Assert.Equal(-1, Player.transform.localScale.y);

        // With no input, velocity decays to near zero and the bubbles switch off.
        Run("move 0 0", "wait 300");
        Assert.InRange(Body.velocity.x, -0.3f, 0);
        Assert.False(Player.bubblesParticles.gameObject.activeSelf);
    }

    [Fact]
    public void ChargedDashSlowsTimeZoomsAndPushesTowardTheMouseThenCoolsDown()
    {
        // A press alone slows time to 0.2 and sets the lens to 5.
        Run("press");
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(5, Player.cM_vC.m_Lens.OrthographicSize);

        // Aiming at (5, 5) from the origin gives 45 degrees; holding for 90 frames widens the lens
        // to between 7 and 8.
        Run("aim 5 5", "hold", "wait 90");
        Assert.Equal(45, Body.rotation, 1);
        Assert.InRange(Player.cM_vC.m_Lens.OrthographicSize, 7, 8);

        // Release restores normal time, sets the lens to 8 and pushes along the 45 degree aim, so
        // x and y velocity match.
        string state = Run("release");
        Assert.Matches("sound dash[1-4]", state);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(8, Player.cM_vC.m_Lens.OrthographicSize);
        Assert.True(Body.velocity.x > 10);
        Assert.Equal(Body.velocity.x, Body.velocity.y, 2);

        // A press 10 frames after the dash falls within the cooldown and changes nothing.
        Run("wait 10", "press");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(8, Player.cM_vC.m_Lens.OrthographicSize);
    }

    [Fact]
    public void DashIntoAQuestFishCatchesIt()
    {
        Run("wait 1");
        GameObject fish = Fish(Shown[0].fishtypes)[0];
        int remaining = Mission.instance.remainingFish;
        DashInto(fish);
        // Unity's == reports a destroyed object as null.
        Assert.True(fish == null);
        Assert.Equal("1", Shown[0].text.text);
        Assert.Equal(remaining - 1, Mission.instance.remainingFish);
    }

    [Fact]
    public void TouchWithoutDashOtherTypeOrMetGoalCountsNothing()
    {
        Run("wait 1");
        int remaining = Mission.instance.remainingFish;
        fishType quest = Shown[0].fishtypes;

        GameObject touched = Fish(quest)[0];
        touched.transform.position = Body.position;
        Run("wait 5");
        Assert.True(touched != null);

        // With at most two quests among three types, one type is always left over.
        fishType other = new[] { fishType.Barbo, fishType.Esturion, fishType.Tilapia }.First(t => Shown.All(q => q.fishtypes != t));
        GameObject stranger = Fish(other)[0];
        DashInto(stranger);
        Assert.True(stranger != null);

        // Filling the first slot to its goal shows that a met goal takes no more fish.
        GameManager.instance.items[0] = GameManager.instance.questItemsGet[0];
        GameObject extra = Fish(quest)[1];
        DashInto(extra);
        Assert.True(extra != null);
        Assert.Equal(GameManager.instance.questItemsGet[0], GameManager.instance.items[0]);

        Assert.Equal(remaining, Mission.instance.remainingFish);
        Assert.All(Shown, q => Assert.Equal("0", q.text.text));
    }

    [Fact]
    public void MeetingEveryGoalWins()
    {
        string states = Run("wait 1");
        // The cap of 60 ends the loop if a dash misses; each pass targets the first slot still
        // short of its goal.
        for (int tries = 0; tries < 60 && Mission.instance.remainingFish > 0; tries++)
        {
            int slot = Enumerable.Range(0, Shown.Length).First(i => GameManager.instance.items[i] < GameManager.instance.questItemsGet[i]);
            states += DashInto(Fish(Shown[slot].fishtypes)[0]);
        }
        Assert.Equal(0, Mission.instance.remainingFish);
        Assert.Contains("sound victory", states);
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameManager.instance.menuPanel.activeSelf);
    }

    [Fact]
    public void SwimmingIntoTheEnemyLoses()
    {
        string states = Run("move 1 0");
        // Steps one frame at a time, up to 600, until the menu appears, keeping every printed
        // state.
        for (int frame = 0; frame < 600 && !GameManager.instance.menuPanel.activeSelf; frame++) states += Run("wait 1");
        Assert.Contains("sound lose", states);
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameManager.instance.isLoose);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        // The press starts a charge so that the hold and release during the pause are also tested.
        Run("move 1 0", "wait 30", "press");
        Assert.Contains("menu shown", Run("esc"));
        Assert.Equal(0, Time.timeScale);
        Run("hold", "release");
        string paused = Run("wait 1");
        // Everything after the first printed line must stay the same over 60 paused frames.
        Assert.Equal(paused.Substring(paused.IndexOf('\n')), Run("wait 60").Substring(paused.IndexOf('\n')));
        Assert.Contains("menu hidden", Run("esc"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void MenuRestartsARoundOrQuits()
    {
        GameManager old = GameManager.instance;
        // A restart while the menu is hidden keeps the same GameManager.
        Run("restart");
        Assert.True(old == GameManager.instance);

        Run("move 1 0", "wait 30", "esc");
        string state = Run("restart");
        // A restart from the menu loads a new scene, so the old instance compares as destroyed.
        Assert.True(old == null);
        Assert.Contains("player 0.00 0.00", state);
        Assert.Contains("menu hidden", state);
        Assert.Matches("quest [A-Za-z]+ 0/", state);
        Assert.Equal(1, Time.timeScale);

        // Exit quits only while the menu is open.
        Assert.DoesNotContain("quit", Run("exit"));
        Assert.EndsWith("quit\n", Run("esc", "exit"));
    }

    [Fact]
    public void AfterTheRoundEndsEscapeDoesNothingAndRestartRunsTheNewScene()
    {
        Run("move 1 0");
        for (int frame = 0; frame < 600 && !GameManager.instance.isLoose; frame++) Run("wait 1");
        // After a loss, the menu stays shown and time stays stopped through escape and press.
        Assert.Contains("menu shown", Run("esc", "press"));
        Assert.Equal(0, Time.timeScale);

        Run("restart");
        Assert.Equal(1, Time.timeScale);
        // Each singleton must point at the new scene's object, not a destroyed one.
        Assert.True(GameManager.instance == Object.FindObjectOfType<GameManager>());
        Assert.True(Mission.instance == Object.FindObjectOfType<Mission>());
        Assert.True(SoundsManager.instance == Object.FindObjectOfType<SoundsManager>());
        Assert.False(GameManager.instance.isLoose);
        Run("wait 60");
        // Within 60 frames the enemy is moving again, below x 19.
        Assert.True(GameObject.FindGameObjectsWithTag("Enemy").Single().transform.position.x < 19);
    }
}
