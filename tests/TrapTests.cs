/*
 * Checks that each trap changes the doll's flight by running the same launch twice, once with the
 * trap on the doll's path and once far away, and comparing where the hip ends up. Level traps are
 * moved in place inside their level, while props are placed through the game on level 2. A last
 * test checks that one blast pushes the whole doll once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each prop and level trap acts on the doll that passes it.</summary>
public class TrapTests : GameTest
{
    /// <summary>
    /// Names of the level objects Flight moves. Any that is not under test is parked at x 300.
    /// </summary>
    static readonly string[] LevelTraps = { "ArrowShower", "Saw", "Barrel", "Piston", "MeteorShower" };

    /// <summary>
    /// The hip's position 2.5 s after a launch, with the trap on the doll's path or far away; the
    /// engine is seeded the same for both, so only the trap tells them apart.
    /// </summary>
    Vector3 Flight(string trap, int level, bool onPath)
    {
        Start("DailyReward", "2099:1:1:0");
        // A negative level marks a prop test, which runs on level 2.
        Play(level < 0 ? 2 : level);
        float x = onPath ? 14 : 200;
        Transform levelRoot = Game.currentLevel.transform;
        // Only the trap under test, and only in a level test, goes to x: 14 on the path, 200 away.
        // Its height is 16 for ArrowShower, 6 for Piston and 3 otherwise.
        foreach (Transform t in levelRoot.Cast<Transform>().Where(t => LevelTraps.Contains(t.name)))
            t.position = t.name == trap && level >= 0 ? new Vector3(x, t.name == "ArrowShower" ? 16 : t.name == "Piston" ? 6 : 3, 0) : new Vector3(300, 3, 0);
        MeteorShower meteors = levelRoot.GetComponentsInChildren<MeteorShower>().FirstOrDefault();
        if (meteors != null && trap == "MeteorShower")
        {
            // The meteor shower sits 12 units past x with both bounds set to zero.
            meteors.transform.position = new Vector3(x + 12, 10, 0);
            meteors.boundLeft = meteors.boundRight = 0;
        }
        if (level < 0)
        {
            // Props are placed by id through the game's placer and then moved to x. Single
            // requires exactly one prop in the scene.
            int id = Prefabs.Props.First(p => p.name == trap).id;
            Game.placeProp(id, Find(levelRoot.name + "/PropPlacer").GetComponent<PropPlacer>());
            Object.FindObjectsOfType<Prop>().Single().transform.position = new Vector3(x, 3, 0);
        }
        Dismount(0.5f);
        Wait(2.5f);
        return Doll.getPart("Hip").transform.position;
    }

    [Theory]
    [InlineData("ArrowTurret", -1)]
    [InlineData("BladeTurret", -1)]
    [InlineData("BoxingGlove", -1)]
    [InlineData("Steam", -1)]
    [InlineData("Saw", -1)]
    [InlineData("ExplosiveBarrel", -1)]
    [InlineData("Bouncer", -1)]
    [InlineData("ArrowShower", 0)]
    [InlineData("Saw", 0)]
    [InlineData("Barrel", 1)]
    [InlineData("Piston", 1)]
    [InlineData("MeteorShower", 2)]
    public void ATrapOnTheDollsPathChangesItsFlight(string trap, int level)
    {
        Vector3 away = Flight(trap, level, false);
        Vector3 near = Flight(trap, level, true);
        // The two hip positions must end more than 0.5 units apart, and the failure message prints
        // both.
        Assert.True((near - away).magnitude > 0.5f, trap + ": " + near + " against " + away);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABlastThatCatchesManyPartsPushesTheDollOnce()
    {
        Start("DailyReward", "2099:1:1:0");
        Play(1);
        Dismount(0.5f);
        Wait(0.5f);
        // The barrel is set one unit left of and below the hip once the doll is in flight.
        Explosive barrel = Find("Level1(Clone)/Barrel").GetComponent<Explosive>();
        barrel.transform.position = Doll.getPart("Hip").transform.position - new Vector3(1, 1, 0);
        barrel.BlowUp();
        // The momentum of all parts, velocity times mass, is read right after the blast. It must
        // match the barrel's blow force to one decimal place, which holds only if the force is
        // applied once across the doll and not once per part caught.
        Vector3 momentum = Doll.GetComponentsInChildren<DollPart>().Aggregate(Vector3.zero, (sum, p) => sum + p.rigidbody.velocity * p.rigidbody.mass);
        Assert.Equal(barrel.blowForce, momentum.magnitude, 1);
    }
}
