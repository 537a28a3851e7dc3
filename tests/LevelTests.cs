/*
 * Checks level behaviour by building GameObjects in code, advancing EngineHost with Step or Run,
 * and asserting on animator states, active flags, positions, buffs and Messenger broadcasts. The
 * Soul, Unit and Cam helpers assemble objects whose fields are assigned through
 * EngineHost.SetField. Move and Drag change a position or the input and then step, so trigger and
 * update callbacks see the change before the next assertion. Messenger, PlayerPrefs and Input are
 * shared between tests, so every test begins with EngineHost.Reset and removes each listener it
 * adds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests
{
    // The soul at the origin as a scene holds it: trigger box, Watcher, animator, Bulb / Portal / Explosion children.
    static SoulAI Soul()
    {
        // The object stays inactive while its collider, fields and children are assigned, so
        // SoulAI's Awake and OnEnable only run at SetActive(true) below, with everything already
        // in place.
        var go = new GameObject("soul");
        go.SetActive(false);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // Centred on the origin, the 2 by 8 by 2 box spans x -1..1, so units made at x 0 start
        // inside it and units moved to x 10 are outside.
        box.size = new Vector3(2, 8, 2);
        var soul = go.AddComponent<SoulAI>();
        EngineHost.SetField(soul, "animator", go.AddComponent<Animator>());
        EngineHost.SetField(soul, "BoxCollider", box);
        EngineHost.SetField(soul, "watcher", go.AddComponent<Watcher>());
        // A dropTime of 1 fits the timings in the tests, which run 1.1 to 1.5 seconds to let a
        // drop or an explosion finish.
        EngineHost.SetField(soul, "dropTime", 1);
        // A carried soul sits at the carrier's AttackPoint plus FollowHeight: a point 2 above a
        // unit moved to x 3 gives the asserted (3, 3, 0).
        soul.FollowHeight = Vector3.up;
        foreach (string part in new[] { "Bulb", "Portal", "Explosion" })
        {
            var child = new GameObject(part);
            child.transform.parent = go.transform;
            EngineHost.SetField(soul, part, child);
        }
        go.SetActive(true);
        return soul;
    }

    // A unit at x; with a target it has a UnitTarget whose AttackPoint sits 2 above it.
    static UnitBase Unit(float x, bool target = true)
    {
        var go = new GameObject("unit");
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<SphereCollider>();
        if (target)
        {
            var point = new GameObject("point").transform;
            point.parent = go.transform;
            point.localPosition = new Vector3(0, 2, 0);
            go.AddComponent<UnitTarget>().AttackPoint = point;
        }
        return go.AddComponent<UnitBase>();
    }

    /// <summary>
    /// Moving a transform raises no trigger events by itself; the Step afterwards lets enter and
    /// exit callbacks run before the caller asserts.
    /// </summary>
    static void Move(Component c, float x)
    {
        c.transform.position = new Vector3(x, 0, 0);
        EngineHost.Step();
    }

    [Fact]
    public void SoulRidesAUnitWithATargetAndDropsWhenItDies()
    {
        EngineHost.Reset();
        // died counts soul_die broadcasts and must stay 0 until the explosion has finished.
        int died = 0;
        Action onDie = () => died++;
        Messenger.AddListener("soul_die", onDie);
        var soul = Soul();
        var animator = soul.GetComponent<Animator>();
        var noTarget = Unit(0, false);
        EngineHost.Step();
        // No target: the soul is not taken and drops where it is.
        Assert.False(noTarget.HaveSoul);
        Assert.Equal("stay", animator.LastState);
        // A second one drops it again; the taking below stops both drops.
        var again = Unit(0, false);
        EngineHost.Step();
        // Both target-less units leave the box before the next unit arrives, so that unit is the
        // only one inside when the soul is taken.
        Move(again, 10);
        Move(noTarget, 10);
        // A unit with a target takes the soul: it becomes HaveSoul and IsExitMove, the animator
        // plays move, the bulb shows, and the portal and trigger box are switched off.
        var unit = Unit(0);
        EngineHost.Step();
        Assert.True(unit.HaveSoul && unit.IsExitMove);
        Assert.Equal("move", animator.LastState);
        Assert.True(soul.Bulb.activeSelf);
        Assert.False(soul.Portal.activeSelf || soul.GetComponent<BoxCollider>().enabled);
        Move(unit, 3);
        Assert.Equal(new Vector3(3, 3, 0), soul.transform.position);
        // The first drop was stopped by the taking: it would have ended by now.
        EngineHost.Run(1.5f);
        Assert.Equal(0, died);
        // The carrier's death drops the soul with its portal and trigger back on; 1.1 seconds
        // later, past dropTime 1, it has exploded and hidden its bulb, but soul_die only arrives
        // 0.4 seconds after that, when the soul is destroyed.
        unit.Die();
        Assert.True(soul.Portal.activeSelf && soul.GetComponent<BoxCollider>().enabled);
        EngineHost.Run(1.1f);
        Assert.True(soul.Explosion.activeSelf);
        Assert.False(soul.Bulb.activeSelf);
        Assert.Equal(0, died);
        EngineHost.Run(0.4f);
        Messenger.RemoveListener("soul_die", onDie);
        Assert.Equal(1, died);
        // Unity's overloaded == reports a destroyed object as null, so this passes once the soul's
        // GameObject has been destroyed.
        Assert.True(soul == null);
    }

    [Fact]
    public void SoulPassesOverTowersAndCarriersAndIsNotStolen()
    {
        EngineHost.Reset();
        var soul = Soul();
        var tower = Unit(0);
        // Neither a tower nor a unit that already carries a soul takes it, and no drop starts
        // either, so the animator has played no state.
        tower.MyObjectType = ObjectType.TOWER;
        var carrier = Unit(0);
        carrier.HaveSoul = true;
        EngineHost.Step();
        Assert.Null(soul.GetComponent<Animator>().LastState);
        var unit = Unit(0);
        EngineHost.Step();
        Assert.True(unit.HaveSoul);
        EngineHost.Step();
        // While carried its box is off: no exits come, so the watcher keeps the units, and with the
        // box on again they enter again; one coming back is ignored.
        Assert.Equal(3, soul.GetComponent<Watcher>().units.Count);
        soul.GetComponent<BoxCollider>().enabled = true;
        var other = Unit(0);
        EngineHost.Step();
        // The 3 kept units, the same 3 entering again and the new one make 7, so the watcher's
        // list holds duplicates.
        Assert.Equal(7, soul.GetComponent<Watcher>().units.Count);
        Assert.False(other.HaveSoul);
    }

    [Fact]
    public void SoulExplodesWhileAUnitWithoutATargetStaysInItsBox()
    {
        // A tower and a target-less unit stay in the box: the soul opens its portal on the first
        // frame, and within 1.5 seconds it broadcasts soul_die once and is destroyed.
        EngineHost.Reset();
        int died = 0;
        Action onDie = () => died++;
        Messenger.AddListener("soul_die", onDie);
        var soul = Soul();
        Unit(0).MyObjectType = ObjectType.TOWER;
        Unit(0, false);
        EngineHost.Step();
        Assert.True(soul.Portal.activeSelf);
        EngineHost.Run(1.5f);
        Messenger.RemoveListener("soul_die", onDie);
        Assert.Equal(1, died);
        Assert.True(soul == null);
    }

    [Fact]
    public void SpawnerMakesCrossingUnitsAttackableAndShieldsSoulCarriers()
    {
        EngineHost.Reset();
        var spawner = new GameObject("spawner");
        var box = spawner.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The 2-unit trigger at the origin encloses the three units made at x 0, so they all enter
        // on the first Step.
        box.size = new Vector3(2, 2, 2);
        spawner.AddComponent<SpawnerUnitActivator>();
        var unit = Unit(0);
        var carrier = Unit(0);
        carrier.IsExitMove = true;
        var noTarget = Unit(0, false);
        noTarget.IsExitMove = true;
        EngineHost.Step();
        // On entry, units with a target are made attackable, carriers included.
        Assert.True(unit.myTarget.EnabledToAttack && carrier.myTarget.EnabledToAttack);
        unit.myTarget.EnabledToAttack = false;
        foreach (var u in new[] { unit, carrier, noTarget })
        {
            u.transform.position = new Vector3(10, 0, 0);
        }
        // On exit, an ordinary unit is made attackable, a carrier (IsExitMove) is made
        // unattackable under an Immortality buff, and a unit without a target gets no buff.
        EngineHost.Step();
        Assert.True(unit.myTarget.EnabledToAttack);
        Assert.False(carrier.myTarget.EnabledToAttack);
        Assert.True(Buff.Holds(carrier, BuffTag.Immortality));
        Assert.Empty(noTarget.GetComponents<Buff>());
        // Back in and out while the shield holds: no second shield, so it stays attackable.
        Move(carrier, 0);
        Move(carrier, 10);
        Assert.True(carrier.myTarget.EnabledToAttack);
        Assert.Single(carrier.GetComponents<Buff>());
    }

    // Ground on layer 30 (the hit layer), a camera 10 above it on a 1000 x 500 screen and its TouchCamera.
    static TouchCamera Cam(bool ortho, float left, float right, float top, float bot)
    {
        var go = new GameObject("camera");
        go.SetActive(false);
        go.transform.position = new Vector3(0, 10, 0);
        var cam = go.AddComponent<Camera>();
        cam.orthographic = ortho;
        cam.fieldOfView = 90;
        cam.pixelWidth = 1000;
        cam.pixelHeight = 500;
        var touch = go.AddComponent<TouchCamera>();
        touch.camera1 = cam;
        touch.animatorToDisable = go.AddComponent<Animator>();
        touch.LeftPoint = left; touch.RightPoint = right; touch.TopPoint = top; touch.BotPoint = bot;
        go.SetActive(true);
        EngineHost.Step();
        return touch;
    }

    static void Drag(Vector2 from, Vector2 to, bool byTouch)
    {
        // By touch, the drag takes one frame each for Began, Moved and Ended, and then the touches
        // are cleared; by mouse, the button goes down at from, a frame passes at to, and the
        // button is released, with a Step after each.
        if (byTouch)
        {
            foreach (var t in new[] { (from, TouchPhase.Began), (to, TouchPhase.Moved), (to, TouchPhase.Ended) })
            {
                Input.SetTouches(new Touch { position = t.Item1, phase = t.Item2 });
                EngineHost.Step();
            }
            Input.SetTouches();
            return;
        }
        Input.mousePosition = from;
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.mousePosition = to;
        EngineHost.Step();
        Input.SetMouseButton(0, false);
        EngineHost.Step();
    }

    /// <summary>
    /// Positions are compared within 0.001 world units, so float rounding in the pixel-to-world
    /// scaling does not fail the checks.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);

    [Fact]
    public void TouchCameraDragsOppositeThePointerWithinItsBounds()
    {
        EngineHost.Reset();
        var ground = new GameObject("ground");
        ground.layer = 30;
        var box = ground.AddComponent<BoxCollider>();
        box.center = new Vector3(0, -0.5f, 0);
        box.size = new Vector3(400, 1, 400);
        // Orthographic: 0.02 world units a pixel, so the camera stays within x -10..10, z -5..5.
        var ortho = Cam(true, -20, 20, 10, -10);
        // A move of -100, +50 pixels is 2 and 1 world units at 0.02 a pixel, and the camera moves
        // against it to (2, 10, -1).
        Drag(new Vector2(500, 250), new Vector2(400, 300), false);
        Near(new Vector3(2, 10, -1), ortho.camera1.transform.position);
        // The touch drag of +800, +400 pixels would move the camera by -16 and -8, to (-14, 10,
        // -9); the bounds clamp it to (-10, 10, -5).
        Drag(new Vector2(200, 100), new Vector2(1000, 500), true);
        Near(new Vector3(-10, 10, -5), ortho.camera1.transform.position);
        ortho.StartUp();
        Assert.False(ortho.animatorToDisable.enabled);
        UnityEngine.Object.Destroy(ortho.gameObject);
        // Perspective (90°): the view covers x -20..20, z -10..10 of the ground, so x -20..20, z -10..10.
        var persp = Cam(false, -40, 40, 20, -20);
        // At 0.04 world units a pixel (40 over 1000), a -100, -25 pixel move puts the camera at
        // (4, 10, 1).
        Drag(new Vector2(600, 300), new Vector2(500, 275), false);
        Near(new Vector3(4, 10, 1), persp.camera1.transform.position);
        // A -600, -300 pixel move would add 24 and 12, reaching (28, 10, 13); it is clamped to
        // (20, 10, 10).
        Drag(new Vector2(600, 300), new Vector2(0, 0), true);
        Near(new Vector3(20, 10, 10), persp.camera1.transform.position);
    }

    [Fact]
    public void TouchCameraDragEndsOffTheGroundOrOnASecondFinger()
    {
        EngineHost.Reset();
        var ground = new GameObject("ground");
        ground.layer = 30;
        // The ground spans x -5..5, so a drag ending at world x 10 misses it.
        ground.AddComponent<BoxCollider>().size = new Vector3(10, 1, 100);
        var cam = Cam(true, -100, 100, 100, -100);
        // Screen x 1000 is world x 10, past the ground.
        Drag(new Vector2(600, 250), new Vector2(1000, 250), false);
        // A touch drag begins, and the frame with a second finger ends it. The later one-finger
        // move to 400 therefore leaves the camera at the origin, as the earlier mouse drag did.
        Input.SetTouches(new Touch { position = new Vector2(600, 250), phase = TouchPhase.Began });
        EngineHost.Step();
        var second = new Touch { position = new Vector2(700, 300), phase = TouchPhase.Moved };
        Input.SetTouches(new Touch { position = new Vector2(650, 250), phase = TouchPhase.Moved }, second);
        EngineHost.Step();
        Input.SetTouches(new Touch { position = new Vector2(400, 250), phase = TouchPhase.Moved });
        EngineHost.Step();
        Near(new Vector3(0, 10, 0), cam.camera1.transform.position);
    }

    [Fact]
    public void DamageVisualPlaysEveryTimePerDamage()
    {
        EngineHost.Reset();
        var go = new GameObject("unit");
        go.SetActive(false);
        var visual = go.AddComponent<UnitVisual>();
        var animator = go.AddComponent<Animator>();
        EngineHost.SetField(visual, "animator", animator);
        var script = go.AddComponent<TackeDamageVisualScript>();
        EngineHost.SetField(script, "visual", visual);
        go.SetActive(true);
        // No damage visual plays in the first 2 seconds; just after 2 seconds damage plays, and
        // lastTime in 2.02..2.06 marks that play.
        EngineHost.Run(2f);
        Assert.Null(animator.LastState);
        EngineHost.Run(0.1f);
        Assert.Equal("damage", animator.LastState);
        Assert.InRange(script.lastTime, 2.02f, 2.06f);
        // About 2 seconds later it plays again, and lastTime moves to 4.04..4.1.
        EngineHost.Run(2.1f);
        Assert.InRange(script.lastTime, 4.04f, 4.1f);
    }

    [Fact]
    public void UnitStatsHydraChildsAndUpgradeTreeCosts()
    {
        EngineHost.Reset();
        var element = ScriptableObject.CreateInstance<Element>();
        var child = ScriptableObject.CreateInstance<UnitStats>();
        // SetStats takes move speed, max HP, energy, model, element, armor and max shield in that
        // order, as the next assertion reads them back.
        child.SetStats(2, 50, 5, default(ModelEnum), element, ArmorType.NORMAL, 10);
        Assert.Equal(new object[] { 2f, 50f, 5, element, 10f }, new object[] { child.MoveSpeed, child.MaxHp, child.Energy, child.MyElement, child.MaxShield });
        var childs = new List<UnitStats> { child };
        var hydra = ScriptableObject.CreateInstance<HydraStats>();
        hydra.SetStats(1, 300, 20, default(ModelEnum), element, ArmorType.NORMAL, 0, childs);
        // The caller's list is cleared before the check, and hydra.childs is still expected to
        // hold the child.
        childs.Clear();
        Assert.Equal(300, hydra.MaxHp);
        Assert.Same(child, Assert.Single(hydra.childs));
        var tree = ScriptableObject.CreateInstance<UpgradeTree>();
        tree.list.Add(new LevelTreeItem { Cost = 100 });
        tree.list.Add(new LevelTreeItem { Cost = 250 });
        // Costs are read from the list by level: 0 gives 100 and 1 gives 250, while -1 and 2,
        // outside the two items, give 0.
        Assert.Equal(new[] { 0, 100, 250, 0 }, new[] { tree.GetCostByLevel(-1), tree.GetCostByLevel(0), tree.GetCostByLevel(1), tree.GetCostByLevel(2) });
        // With two items, level 1 is not max, while levels at or past the item count, 2 and 3
        // here, are.
        Assert.Equal(new[] { false, true, true }, new[] { tree.isMaxLevel(1), tree.isMaxLevel(2), tree.isMaxLevel(3) });
    }
}
