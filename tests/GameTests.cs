/*
 * Plays each game behaviour in the host's ship layout and drives it through Rewired actions, with
 * one fact per method. The constructor registers the scenes and zeroes every action for both
 * players. It then runs one frame so the releases register, and loads the ship, so each fact
 * starts on a freshly built ship. The helpers press an action for exactly one frame, move a
 * character to a spot and press Action there, or take a tool by pressing at its spawn box. Facts
 * then advance whole frames with GameLoop.Run and read component fields directly.
 */
using System;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in holds one global scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each thing the game does, played in the scenes as the host lays them out, with input set as
/// typed input sets it.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Every action both players use is listed here, so no value set by an earlier fact carries
    /// over.
    /// </summary>
    private static readonly string[] Actions = { "Action", "throw", "Move Horizontal", "Move Vertical", "Aim Horizontal", "Aim Vertical" };

    public GameTests()
    {
        // Error output is silenced for the whole run.
        Console.SetError(TextWriter.Null);
        Scenes.Register();
        foreach (var action in Actions)
        {
            Input(0).SetAction(action, 0);
            Input(1).SetAction(action, 0);
        }
        // The releases show in this frame, before the ship is laid out.
        GameLoop.Run(1);
        SceneManager.LoadScene(1);
    }

    private static Player Input(int playerId) => ReInput.players.GetPlayer(playerId);

    /// <summary>
    /// Single throws on zero or several matches, so the fact fails if the layout holds a duplicate.
    /// </summary>
    private static T Find<T>() => Object.FindObjectsOfType<T>().Single();

    private static CharacterMovement Character(int playerId) =>
        Object.FindObjectsOfType<CharacterMovement>().Single(c => c.playerID == playerId);

    private static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// The value 1 is seen for one frame. The reset to 0 only takes effect on the next
    /// GameLoop.Run.
    /// </summary>
    private static void Press(CharacterMovement character, string action)
    {
        Input(character.playerID).SetAction(action, 1);
        GameLoop.Run(1);
        Input(character.playerID).SetAction(action, 0);
    }

    /// <summary>
    /// The position is set directly rather than walked to, and the one-frame press then acts at the
    /// new spot.
    /// </summary>
    private static void PressAt(CharacterMovement character, Vector3 position)
    {
        character.transform.position = position;
        Press(character, "Action");
    }

    private static ToolBase Take(CharacterMovement character, eToolType toolType)
    {
        // The box is chosen by its prefab's tool Type, and the held item is read right after the
        // press.
        PressAt(character, Object.FindObjectsOfType<ItemSpawnBox>().Single(b => b.ToolPrefab.Type == toolType).transform.position);
        return character._inventoryItem;
    }

    [Fact]
    public void AnyButtonOnTheTitleLoadsTheShip()
    {
        // Two idle frames leave the title in place. This shows that only a press, not the zeroed
        // actions, changes the scene.
        SceneManager.LoadScene(0);
        GameLoop.Run(2);
        Assert.Equal(0, Scene);

        Input(0).SetAction("throw", 1);
        GameLoop.Run(1);
        Assert.Equal(1, Scene);
        Assert.Equal(2, Object.FindObjectsOfType<CharacterMovement>().Length);
    }

    [Fact]
    public void MovingPushesTheCharacterAndTurnsItsReach()
    {
        var character = Character(0);
        Input(0).SetAction("Move Horizontal", 1);
        // After 20 frames pushing right from x -2, the character must be past -1.5 with its sprite
        // flipped.
        GameLoop.Run(20);
        Assert.True(character.transform.position.x > -1.5f);
        Assert.True(character.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(new Vector2(0.5f, 0), character.TriggerCollider.offset);

        // Up wins only when strictly more than sideways.
        Input(0).SetAction("Move Vertical", 1);
        // With both axes at 1 neither wins, so the reach stays at the side.
        GameLoop.Run(1);
        Assert.Equal(new Vector2(0.5f, 0), character.TriggerCollider.offset);
        Input(0).SetAction("Move Horizontal", 0.5f);
        GameLoop.Run(1);
        Assert.Equal(new Vector2(0, 0.5f), character.TriggerCollider.offset);
        Input(0).SetAction("Move Vertical", -1);
        GameLoop.Run(1);
        // Reach downward is (0, -1.5), not the mirror of (0, 0.5) upward.
        Assert.Equal(new Vector2(0, -1.5f), character.TriggerCollider.offset);
    }

    [Fact]
    public void ActionAtASpawnBoxTakesANewToolThatFollows()
    {
        var character = Character(0);
        var tool = Take(character, eToolType.Axe);
        Assert.IsType<Axe>(tool);
        // The carried tool shows the plain "Axe" sprite, not the outlined one.
        Assert.Equal("Axe", tool.GetComponent<SpriteRenderer>().sprite.name);

        character.transform.position = new Vector3(3, 1);
        GameLoop.Run(1);
        // The carried tool follows 0.4 below the character, so (3, 1) puts it at (3, 0.6).
        Assert.Equal(new Vector3(3, 0.6f), tool.transform.position);
    }

    [Fact]
    public void ActionPicksUpALyingToolBeforeABoxAndCatchesAFlyingOne()
    {
        var thrower = Character(0);
        var catcher = Character(1);
        var tool = Take(thrower, eToolType.Tape);
        // The first press drops the tape at the box. The second picks that same tape up instead of
        // taking a new one from the box, so only one Tape exists.
        Press(thrower, "Action");
        Press(thrower, "Action");
        Assert.Same(tool, thrower._inventoryItem);
        Assert.Single(Object.FindObjectsOfType<Tape>());

        // The catcher stands three units to the right of the thrower, along the aim.
        thrower.transform.position = new Vector3(-6, 0);
        catcher.transform.position = new Vector3(-3, 0);
        Input(0).SetAction("Aim Horizontal", 1);
        Press(thrower, "throw");
        // The loop waits up to 100 frames for the tape to come within the catcher's reach.
        for (int frame = 0; frame < 100 && catcher._toolsInRange.Count == 0; frame++) GameLoop.Run(1);
        Press(catcher, "Action");
        Assert.Same(tool, catcher._inventoryItem);
        Assert.False(tool.airborn);
        Assert.Equal(Vector2.zero, tool._rigidbody.velocity);
    }

    [Fact]
    public void ActionAwayFromRepairablesDropsTheToolAtTheFeet()
    {
        var character = Character(0);
        var tool = Take(character, eToolType.WD41);
        // At (0, 0) no repairable's trigger is in reach, so Action drops the tool.
        PressAt(character, new Vector3(0, 0));
        GameLoop.Run(5);
        Assert.Null(character._inventoryItem);
        Assert.Equal(new Vector3(0, 0), tool.transform.position);
        Assert.Equal("WD41 outlined", tool.GetComponent<SpriteRenderer>().sprite.name);

        Press(character, "Action");
        Assert.Same(tool, character._inventoryItem);
    }

    [Fact]
    public void ReleasingThrowSendsTheToolTheAimedWayUntilAWall()
    {
        var character = Character(0);
        var tool = Take(character, eToolType.Axe);
        // From x 6, aiming right, the right wall's inner face at 10 lies four units ahead.
        character.transform.position = new Vector3(6, 0);
        Input(0).SetAction("Aim Horizontal", 1);
        Input(0).SetAction("throw", 1);
        GameLoop.Run(150);
        Assert.True(character.aimIndicator.activeSelf);
        Assert.Equal(-90, character.aimIndicator.transform.eulerAngles.z, 3);
        // Holding 150 frames caps charge at maxCharge, which may overshoot by at most one frame's
        // deltaTime.
        Assert.InRange(character.charge, character.maxCharge, character.maxCharge + Time.deltaTime);

        Input(0).SetAction("throw", 0);
        GameLoop.Run(10);
        Assert.False(character.aimIndicator.activeSelf);
        Assert.Null(character._inventoryItem);
        Assert.True(tool.airborn);
        Assert.True(tool.transform.position.x > 6.5f);

        GameLoop.Run(100);
        Assert.False(tool.airborn);
        Assert.Equal(Vector2.zero, tool._rigidbody.velocity);
        // The tool stops against the wall, between x 9 and 10.
        Assert.InRange(tool.transform.position.x, 9, 10);
    }

    [Fact]
    public void TheNeededToolRepairsAndIsUsedUpAWrongOneIsKept()
    {
        var character = Character(0);
        var engine = Find<Engine>();
        // The bubble asks for WD41, so a PressureValve is refused even though the engine lists it.
        engine.AddRepairCondition(eToolType.WD41);
        var wrongTool = Take(character, eToolType.PressureValve);
        PressAt(character, engine.transform.position);
        Assert.Same(wrongTool, character._inventoryItem);
        Assert.NotNull(engine.RepairCondition);

        // Dropping the refused valve empties the hand before the next Take.
        PressAt(character, new Vector3(0, 0));
        Take(character, eToolType.WD41);
        engine.currentHp = 50;
        PressAt(character, engine.transform.position);
        // 50 plus a repairValue of 30 gives 80. The 0.1 of slack covers the frame's drain.
        Assert.InRange(engine.currentHp, 50 + engine.repairValue - 0.1f, 50 + engine.repairValue);
        Assert.Null(engine.RepairCondition);
        Assert.Null(character._inventoryItem);
        // The used tool and its bubble are gone one frame later.
        GameLoop.Run(1);
        Assert.Empty(Object.FindObjectsOfType<WD41>());
        Assert.Empty(Object.FindObjectsOfType<RepairCondition>());

        var oxygen = Find<Oxygenrecycler>();
        oxygen.AddRepairCondition(eToolType.PressureValve);
        Take(character, eToolType.PressureValve);
        oxygen.currentHp = 90;
        PressAt(character, oxygen.transform.position);
        // 90 plus 30 exceeds maxHp, so health ends at 100.
        Assert.Equal(oxygen.maxHp, oxygen.currentHp);

        var arm = Find<TentacleSpawnerManager>().TentacleArms[0];
        arm.gameObject.SetActive(true);
        // Activating the arm gives it a bubble, whose tool type is read at once.
        Take(character, arm.RepairCondition.ToolType);
        PressAt(character, arm.transform.position);
        Assert.False(arm.gameObject.activeSelf);
        Assert.Empty(character._repairablesInRange);
    }

    [Fact]
    public void HoldingTheNeededToolInRangeHighlightsTheBubble()
    {
        var character = Character(0);
        var leak = Find<Waterleak>();
        leak.AddRepairCondition(eToolType.Tape);
        Take(character, eToolType.Tape);
        character.transform.position = leak.transform.position;
        // Holding the Tape in the leak's reach places the highlight under the leak's bubble.
        GameLoop.Run(1);
        var highlight = Assert.Single(Object.FindObjectsOfType<SpriteRenderer>(), r => r.sprite.name == "highlight");
        Assert.Same(leak.RepairCondition.transform, highlight.transform.parent);

        character.transform.position = new Vector3(0, 0);
        GameLoop.Run(1);
        Assert.DoesNotContain(Object.FindObjectsOfType<SpriteRenderer>(), r => r.sprite.name == "highlight");
    }

    [Fact]
    public void EachRoundGivesEveryActiveRepairableOneBubble()
    {
        var spawner = Find<TentacleSpawnerManager>();
        // Spawn times of 1000 keep arms hidden, and emptying the leak's tools means it can get no
        // bubble.
        spawner.SpawntimeMin = spawner.SpawnTimeMax = 1000;
        var leak = Find<Waterleak>();
        leak.NeededRepairTools = new eToolType[0];
        // Runs two full rounds plus five frames.
        GameLoop.Run((int)(Find<DamageDealerManager>().RoundTime / Time.deltaTime) * 2 + 5);

        foreach (var repairable in new RepairableEntityBase[] { Find<Engine>(), Find<Oxygenrecycler>() })
            Assert.Contains(repairable.RepairCondition.ToolType, repairable.NeededRepairTools);
        Assert.Null(leak.RepairCondition);
        // Two rounds still leave one bubble each on the engine and the recycler, so a round adds
        // none to a repairable that already has one.
        Assert.Equal(2, Object.FindObjectsOfType<RepairCondition>().Length);
        Assert.All(spawner.TentacleArms, arm => Assert.Null(arm.RepairCondition));
    }

    [Fact]
    public void EngineAndRecyclerDrainAndTheBarsAndSmokeFollow()
    {
        var engine = Find<Engine>();
        var oxygen = Find<Oxygenrecycler>();
        var manager = Find<DamageDealerManager>();
        // After 100 frames of drain, both bars equal health over maxHp.
        GameLoop.Run(100);
        Assert.InRange(engine.currentHp, 95.9f, 96.1f);
        Assert.Equal(engine.currentHp / engine.maxHp, manager.engineHpUi.fillAmount);
        Assert.Equal(oxygen.currentHp / oxygen.maxHp, manager.engineO2Ui.fillAmount);
        // Near full health the smoke rate is 0.1.
        Assert.Equal(0.1f, engine.particles.emission.rateOverTime);
        Assert.Equal(0.1f, oxygen.particles.emission.rateOverTime);

        engine.currentHp = 40;
        oxygen.currentHp = 40;
        GameLoop.Run(1);
        Assert.Equal((1 - engine.currentHp / engine.maxHp) * engine.maxParticles, engine.particles.emission.rateOverTime);
        Assert.Equal((1 - oxygen.currentHp / oxygen.maxHp) * oxygen.maxParticles, oxygen.particles.emission.rateOverTime);

        // Health that drains below 0 is set to 0 on the next frame.
        engine.currentHp = 0.01f;
        GameLoop.Run(2);
        Assert.Equal(0, engine.currentHp);
    }

    [Fact]
    public void EngineHealthCarriesTheShipToItsGoal()
    {
        var engine = Find<Engine>();
        var manager = Find<DamageDealerManager>();
        // One frame first lets Start fill health before the fact sets its own values.
        GameLoop.Run(1);
        // With no drain, the health the fact sets stays put.
        engine.damageSpeed = 0;
        engine.currentHp = 0;
        GameLoop.Run(50);
        Assert.Equal(0, manager.progressBar.fillAmount);

        engine.currentHp = 100;
        GameLoop.Run(50);
        Assert.True(manager.progressBar.fillAmount > 0);

        // A distance goal of 1 is reached in one frame, which returns to the title.
        manager.MaxDistanceToTravel = 1;
        GameLoop.Run(1);
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void AnEmptyOxygenRecyclerEndsTheGame()
    {
        // The layout leaves health at its default; Start fills it.
        var oxygen = Find<Oxygenrecycler>();
        // After Start has run, the scene is still the ship and health is about full.
        GameLoop.Run(1);
        Assert.Equal(1, Scene);
        Assert.InRange(oxygen.currentHp, 99.9f, 100);

        oxygen.currentHp = 0;
        // Empty oxygen returns to the title on the next frame.
        GameLoop.Run(1);
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void TentaclesShowOneAtATimeWithABubble()
    {
        var spawner = Find<TentacleSpawnerManager>();
        // Both spawn times set to 1 make the first arm appear between frame 45 and frame 55.
        spawner.SpawntimeMin = spawner.SpawnTimeMax = 1;
        GameLoop.Run(45);
        Assert.DoesNotContain(spawner.TentacleArms, arm => arm.gameObject.activeSelf);

        GameLoop.Run(10);
        var shown = Assert.Single(spawner.TentacleArms, arm => arm.gameObject.activeSelf);
        Assert.NotNull(shown.RepairCondition);

        // Forcing every arm on goes around the spawner. Three bubbles means no arm has a second
        // bubble and none formed elsewhere in those frames.
        foreach (var arm in spawner.TentacleArms) arm.gameObject.SetActive(true);
        GameLoop.Run(60);
        Assert.Equal(3, Object.FindObjectsOfType<RepairCondition>().Length);
    }
}
