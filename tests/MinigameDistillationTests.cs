using System.Linq;
using Alriria.ChemQuest.Minigame;
using Alriria.Core.Fluid;
using UnityEngine;
using Xunit;
using Lab = MinigameLab;

/// <summary>
/// The accuracy, damage and speed potions, each made in one scene that saves its grade. Heated
/// particles rise into the still's gas trigger and the funnel drains as the physics would make
/// them; the test moves them there.
/// </summary>
public class MinigameDistillationTests : System.IDisposable
{
    public void Dispose()
    {
        Lab.Clear();
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 2)]
    public void TheAccuracyDistillationScoresSetupHoseAndSpeedAndSavesTheGrade(bool careful, int grade)
    {
        Lab.New("ACC - 1 - Distillation");
        var c = Still<MinigameAccuracyDistillationController>();
        Lab.Particles(c.rfFluidSystem, c.rfTarget.transform.position, 10);
        // A sloppy play swaps the flasks, connects the outlet and burns longer than 30 s.
        Distil(c, careful, 10, careful ? 0f : 25f);

        Assert.Equal(careful ? new float[] { 100, 100, 100 } : new float[] { 0, 0, 50 }, Lab.Scores());
        // The instruction on the hose faded out once the hose was connected.
        Assert.True(c.instruction2 == null);
        Lab.Finished(MiniGameType.AccuracyPotion, grade);
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 2)]
    public void TheFractionalDistillationScoresTheColumnAndOverheatingAndSavesTheGrade(bool careful, int grade)
    {
        Lab.New("DMG - 1 - Fractional Distillation");
        var c = Still<MinigameDamageFractionalDistillationController>();
        c.fcOrigin = Lab.Target("Column origin", new Vector2(-3, -3));
        c.fcTarget1 = Lab.Target("Over the round flask", new Vector2(-1, 1));
        c.fcTarget2 = Lab.Target("Over the conical flask", new Vector2(3, -1));
        c.fractionatingColumn = Lab.Piece("Column", c.fcOrigin, c.fcOrigin, c.fcTarget1, c.fcTarget2);
        // Six particles boil at 70 degrees; four impurities at 95 boil only when overheated.
        Lab.Particles(c.rfFluidSystem, c.rfTarget.transform.position, 6, boiling: 70f);
        Lab.Particles(c.rfFluidSystem, c.rfTarget.transform.position, 4, boiling: 95f);
        // A sloppy play swaps the flasks (the column over the round flask is still right), connects
        // the outlet and keeps the gas on after the target, so the impurities boil over too.
        Distil(c, careful, 6, careful ? 0f : 3f);

        Assert.Equal(careful ? new float[] { 100, 100, 100, 100 } : new float[] { 0, 100, 0, 0 }, Lab.Scores());
        Assert.Equal(careful ? Color.white : Color.red, c.fillText.color);
        Lab.Finished(MiniGameType.DamagePotion, grade);
    }

    /// <summary>
    /// A still: flasks and their places, the hose ends and the tap, the burner, the round flask's
    /// fluid heated by the burner and the gas trigger above it that passes the vapour on.
    /// </summary>
    static T Still<T>() where T : MonoBehaviour
    {
        new GameObject("Audio", typeof(AudioSource), typeof(AudioController));
        var c = Lab.Controller<T>();
        dynamic d = c;
        d.rfOrigin = Lab.Target("Round flask origin", new Vector2(-7, -3));
        d.cfOrigin = Lab.Target("Conical flask origin", new Vector2(-5, -3));
        d.rfTarget = Lab.Target("Round flask place", new Vector2(-1, -1));
        d.cfTarget = Lab.Target("Conical flask place", new Vector2(3, -3));
        SnapTarget[] places = { d.rfOrigin, d.cfOrigin, d.rfTarget, d.cfTarget };
        d.roundedFlask = Lab.Piece("Round flask", d.rfOrigin, places);
        d.conicalFlask = Lab.Piece("Conical flask", d.cfOrigin, places);
        d.pipeInConnected.SetActive(false);
        d.pipeOutConnected.SetActive(false);
        d.airHole.SetActive(false);
        GameObject gas = d.gasTrigger;
        gas.transform.SetParent(c.transform);
        gas.transform.position = new Vector2(0, 3);
        gas.AddComponent<BoxCollider2D>().isTrigger = true;
        gas.SetActive(false);
        d.lcEmitter.fluidSystem = d.lcFluidSystem;
        d.heater.fluidSystem = d.rfFluidSystem;
        d.cfEmitter.fluidSystem = d.cfFluidSystem;
        d.cfEmitter.transform.position = d.cfTarget.transform.position;
        d.condensedCounter.fluidSystem = d.cfFluidSystem;
        return c;
    }

    static void Distil(dynamic c, bool careful, int target, float burnLonger)
    {
        Engine.RunFrame();
        Lab.Drop(c.roundedFlask, careful ? c.rfTarget : c.cfTarget);
        Lab.Drop(c.conicalFlask, careful ? c.cfTarget : c.rfTarget);
        bool fractional = c is MinigameDamageFractionalDistillationController;
        if (fractional) Lab.Drop(c.fractionatingColumn, careful ? c.fcTarget1 : c.fcTarget2);
        Assert.True((bool)c.nextButton.interactable);
        c.next();
        // A wrong setup is scored and then put right.
        Assert.Same(c.roundedFlask, c.rfTarget.currentObject);
        if (fractional) Assert.Same(c.fractionatingColumn, c.fcTarget1.currentObject);

        // One end of the hose is dragged onto the tap; tapping the tap turns the water on.
        Lab.Touch(TouchPhase.Began, careful ? c.pipeIn : c.pipeOut);
        Lab.Touch(TouchPhase.Ended, c.waterTap);
        Lab.Tap(c.waterTap);
        Assert.True((bool)c.pipeInConnected.activeSelf);

        // The burner is lit with the air hole shut, the air hole opened and the gas turned up.
        Lab.Tap(c.gasHandle);
        Lab.Tap(c.airHoleHandle);
        Lab.Tap(c.gasHandle);
        Lab.Tap(c.gasHandle);
        FluidSystem rf = c.rfFluidSystem, cf = c.cfFluidSystem;
        Transform gas = c.gasTrigger.transform;
        System.Action boil = () =>
        {
            foreach (var p in rf.getParticles().Where(p => p.temperature > p.boilingTemperature)) p.position = gas.position;
        };
        Lab.Until(() => cf.getParticleCount() >= target, 20f, boil);
        float end = Time.time + burnLonger;
        Lab.Until(() => Time.time >= end, burnLonger + 1f, boil);
        if (burnLonger == 0f) Assert.Equal(target, cf.getParticleCount());
        // The gas is turned off (past the top it goes to 0) and then the water.
        Lab.Tap(c.gasHandle);
        Lab.Tap(c.waterTap);
        Assert.True((bool)c.nextButton.interactable);
        c.next();
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 1)]
    public void TheOilWaterSeparationScoresTheWaterCollectedAndHalvesItForOil(bool careful, int grade)
    {
        Lab.New("SPD - 1 - Oil Water Separation");
        new GameObject("Audio", typeof(AudioSource), typeof(AudioController));
        var c = Lab.Controller<MinigameSpeedWaterOilSeparationController>();
        c.interactiveLayer = 1 << Lab.Layer;
        c.fluidSystem = Lab.Fluid("Oil and water");
        c.fluid1Counter.fluidSystem = c.fluid2Counter.fluidSystem = c.fluidSystem;
        c.funnelOpeningKnob.gameObject.AddComponent<SpriteRenderer>();
        foreach (var body in new[] { c.separatingFunnel, c.conicalFlask, c.beakerAnim.gameObject })
        {
            body.AddComponent<BoxCollider2D>().isTrigger = true;
        }
        c.separatingFunnel.transform.position = new Vector2(0, 1);
        c.conicalFlask.transform.position = new Vector2(0, -3);
        var beaker = c.beakerAnim.gameObject.AddComponent<BeakerAnimationListener>();
        beaker.gameObject.AddComponent<FluidParticleDestroyer>().enabled = false;
        var water = Lab.Particles(c.fluidSystem, beaker.transform.position, 10);
        var oil = Lab.Particles(c.fluidSystem, beaker.transform.position, 5, mass: 2f);
        World.Run(0.3f);

        // The beaker is poured into the separating funnel but for a drop of oil; then it is taken
        // away, and what is left in it goes with it.
        Lab.Pour(water.Concat(oil.Skip(1)), c.separatingFunnel.transform);
        Engine.RunFrame();
        Assert.True(c.nextButton.interactable);
        c.next();
        beaker.removeFluid();
        Engine.RunFrame();
        Assert.Equal(14, c.fluidSystem.getParticleCount());
        // The tap is opened and the water, below the oil, runs into the flask; then it is shut.
        Lab.Tap(c.funnelOpeningKnob);
        Assert.False(c.funnelOpening.activeSelf);
        Lab.Pour(careful ? water : water.Concat(oil.Skip(1).Take(1)), c.conicalFlask.transform);
        Lab.Tap(c.funnelOpeningKnob);
        Engine.RunFrame();
        Assert.Equal("100%", c.fillText.text);
        Assert.Equal(careful ? Color.white : Color.red, c.fillMeter.color);
        c.next();

        Assert.Equal(new[] { careful ? 100f : 50f }, Lab.Scores());
        Lab.Finished(MiniGameType.SpeedPotion, grade);
    }
}
