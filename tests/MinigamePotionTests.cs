using System.Collections.Generic;
using System.Linq;
using Alriria.ChemQuest.Minigame;
using Alriria.Core.Fluid;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Lab = MinigameLab;

/// <summary>
/// The health and defence potions, each made in four scenes that add to one score; the last scene
/// saves the grade for the result box. A careful play and a sloppy one of each.
/// </summary>
public class MinigamePotionTests : System.IDisposable
{
    public void Dispose()
    {
        Lab.Clear();
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 2)]
    public void TheHealthPotionScenesScoreEachStepAndTheLastSavesTheGrade(bool careful, int grade)
    {
        Lab.New("HP - 1 - Berry Crushing");
        var audio = new GameObject("Audio", typeof(AudioSource), typeof(AudioController));
        // Three berries are asked for; the meter's band 0.5-0.79 is a right crush.
        CrushBerries(false, careful ? 3 : 5, careful ? 0.55f : 0.85f, careful ? 0.75f : 1f, audio, "HP - 2 - Centrifugation");
        Lab.Enter("HP - 2 - Centrifugation");
        Spin(careful ? 90f : 5f, "HP - 3 - First Decantation");
        Lab.Enter("HP - 3 - First Decantation");
        Decant(careful, "HP - 4 - Second Decantation");
        Lab.Enter("HP - 4 - Second Decantation");
        Separate(careful);

        var scores = Lab.Scores();
        if (careful)
        {
            Assert.Equal(new float[] { 100, 100, 100, 100, 100 }, scores);
        }
        else
        {
            Assert.Equal(new[] { 33.3f, 0f }, scores.Take(2));
            Assert.InRange(scores[2], 30f, 90f);
            Assert.Equal(new[] { 50f, 50f }, scores.Skip(3));
        }
        Lab.Finished(MiniGameType.HPPotion, grade);
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 2)]
    public void TheDefencePotionScenesScoreEachStepAndTheLastSavesTheGrade(bool careful, int grade)
    {
        Lab.New("DEF - 1 - Sieving");
        var audio = new GameObject("Audio", typeof(AudioSource), typeof(AudioController));
        Sieve(careful, audio, "DEF - 2 - Berry Crushing");
        Lab.Enter("DEF - 2 - Berry Crushing");
        // Here a right crush is a weak one, below half the meter.
        CrushBerries(true, careful ? 3 : 5, careful ? 0.1f : 0.85f, careful ? 0.45f : 1f, null, "DEF - 3 - Paper Folding");
        Lab.Enter("DEF - 3 - Paper Folding");
        Fold(careful ? 1f : 0.45f, "DEF - 4 - Filtration");
        Lab.Enter("DEF - 4 - Filtration");
        Filter(careful ? 10 : 3);

        Assert.Equal(careful ? new float[] { 100, 100, 100, 100, 100 } : new[] { 25f, 33.3f, 0f, 50f, 30f }, Lab.Scores());
        Lab.Finished(MiniGameType.DefensePotion, grade);
    }

    static GameObject SieveOf(float sizeThreshold, float x, GameObject berry, GameObject plate)
    {
        var box = Lab.Box("Sieve", new Vector2(x, 0), 2f);
        var sieve = Lab.Wire(box.gameObject.AddComponent<Sieve>(), false);
        sieve.sizeThreshold = sizeThreshold;
        sieve.berry = berry;
        sieve.plate = plate.transform;
        sieve.distancePerBerry = 0.02f;
        box.gameObject.AddComponent<DraggableObject>().enabled = false;
        box.gameObject.AddComponent<SmoothFollow>();
        return box.gameObject;
    }

    /// <summary>
    /// A sieve is chosen (the fine one lets only the small berries through) and shaken until the
    /// time meter is full; then the sieve is picked: +5 per large berry, -1 per small one.
    /// </summary>
    static void Sieve(bool careful, GameObject audio, string next)
    {
        var c = Lab.Controller<MinigameDefenseSievingController>();
        c.plate.transform.position = new Vector2(0, -3);
        c.plate.AddComponent<SmoothFollow>();
        c.berry.AddComponent<SpriteRenderer>();
        c.berry.AddComponent<BerryPopIn>();
        c.sieves = new List<GameObject> { SieveOf(0.5f, -3, c.berry, c.plate), SieveOf(1f, 3, c.berry, c.plate) };
        c.timeMeter.maxValue = 4f;
        c.audio = audio;
        Lab.Next(next);
        Engine.RunFrame();

        var sieve = c.sieves[careful ? 0 : 1];
        var draggable = sieve.GetComponent<DraggableObject>();
        Lab.Tap(sieve.transform);
        // A second tap while the sieve is readied does not fill it again.
        Lab.Tap(sieve.transform);
        Lab.Until(() => draggable.enabled);
        int frame = 0;
        Lab.Touch(TouchPhase.Began, sieve.transform);
        Lab.Until(() => !draggable.enabled, 10f, () =>
            Lab.Touch(TouchPhase.Moved, sieve.transform.position + Vector3.right * (frame++ / 10 % 2 == 0 ? 1 : -1)));
        Lab.Touch(TouchPhase.Ended, sieve.transform);
        Assert.Empty(sieve.GetComponent<Sieve>().berries);
        Lab.Tap(sieve.transform);
    }

    /// <summary>
    /// The left edge is folded toward the right edge, then the bottom toward the top; reach 1 folds
    /// the paper exactly in half each time, which centres it.
    /// </summary>
    static void Fold(float reach, string next)
    {
        var c = Lab.Controller<MinigameDefensePaperFoldingController>();
        // The paper lies away from the world's origin; the fold follows the finger all the same.
        var at = new Vector2(2f, 1f);
        c.filterPaper.transform.position = at;
        Lab.Next(next);
        Engine.RunFrame();

        Lab.Touch(TouchPhase.Began, at + new Vector2(-0.5f, 0.2f));
        Lab.Touch(TouchPhase.Moved, at + new Vector2(reach, 0.2f));
        Lab.Touch(TouchPhase.Ended, at + new Vector2(reach, 0.2f));
        Lab.Touch(TouchPhase.Began, at + new Vector2(0.6f, -0.5f));
        Lab.Touch(TouchPhase.Moved, at + new Vector2(0.6f, reach));
        Lab.Touch(TouchPhase.Ended, at + new Vector2(0.6f, reach));
        Engine.RunFrame();
        Assert.True(c.nextButton.interactable);
        c.next();
    }

    /// <summary>The share of the fluid that runs through the filter into the flask is the score.</summary>
    static void Filter(int poured)
    {
        var c = Lab.Controller<MinigameDefenseFiltrationController>();
        c.fluidSystem = Lab.Fluid("Mixture");
        c.fluidCounter.fluidSystem = c.fluidSystem;
        c.conicalFlask.transform.position = new Vector2(0, -3);
        c.conicalFlask.AddComponent<BoxCollider2D>().isTrigger = true;
        var mixture = Lab.Particles(c.fluidSystem, new Vector2(0, 3), 10);
        Engine.RunFrame();

        Lab.Pour(mixture.Take(poured), c.conicalFlask.transform);
        Engine.RunFrame();
        Assert.True(c.nextButton.interactable);
        c.nextLevel();
    }

    static Berry Berry(Vector2 at)
    {
        var berry = Lab.Box("Berry", at, 0.5f).gameObject;
        berry.AddComponent<SpriteRenderer>();
        berry.AddComponent<Rigidbody2D>();
        return Lab.Wire(berry.AddComponent<Berry>());
    }

    /// <summary>
    /// Berries are dragged into the mortar, then three crushes are made when the meter is between
    /// low and high; the pestle's animation events restart the meter.
    /// </summary>
    static void CrushBerries(bool defence, int dropped, float low, float high, GameObject audio, string next)
    {
        var mortar = Lab.Box("Mortar", new Vector2(2, -2), 2f, true).gameObject.AddComponent<BerryCounter>();
        var berries = Enumerable.Range(0, 6).Select(i => Berry(new Vector2(-5 + i, 2))).ToArray();
        dynamic c = defence ? (MonoBehaviour)Lab.Controller<MinigameDefenseBerryCrushingController>()
                            : Lab.Controller<MinigameHPBerryCrushingController>();
        c.berries = berries.Select(b => b.gameObject).ToArray();
        c.berryCounter = mortar;
        c.requiredBerries = 3;
        c.maxBerries = 5;
        if (!defence) c.Audio = audio;
        dynamic pestle = defence ? (MonoBehaviour)Lab.Obj("Pestle").AddComponent<DefensePestleAnimationListener>()
                                 : Lab.Obj("Pestle").AddComponent<HPPestleAnimationListener>();
        pestle.manager = c;
        Lab.Next(next);
        Engine.RunFrame();
        Assert.False(berries[5].gameObject.activeSelf);

        foreach (var berry in berries.Take(dropped))
        {
            Lab.Touch(TouchPhase.Began, berry);
            Assert.Same(berry.GetComponent<Rigidbody2D>(), berry.joint.connectedBody);
            Lab.Touch(TouchPhase.Moved, mortar);
            // The joint pulls the berry after the finger, into the mortar's trigger.
            berry.transform.position = berry.joint.transform.position;
            mortar.SendMessage("OnTriggerEnter2D", berry.GetComponent<Collider2D>());
            Lab.Touch(TouchPhase.Ended, mortar);
        }
        Engine.RunFrame();
        Assert.True((bool)c.nextButton.interactable);
        c.next();
        pestle.enterAnimationFinished();

        Slider meter = c.powerMeter;
        for (int i = 0; i < 3; i++)
        {
            Lab.Until(() => meter.normalizedValue >= low && meter.normalizedValue <= high);
            Lab.Tap(pestle);
            pestle.crushAnimationFinished();
        }
    }

    /// <summary>The knob is turned by the given angle; the rotor's speed sets the score.</summary>
    static void Spin(float degrees, string next)
    {
        var knob = Lab.Box("Rotator", Vector2.zero, 3f);
        var rotator = Lab.Wire(knob.gameObject.AddComponent<RotatableObject>());
        var c = Lab.Controller<MinigameHPCentrifugationController>();
        c.fluidSystem = Lab.Fluid("Tubes");
        Lab.Particles(c.fluidSystem, new Vector2(0, 3), 12);
        c.rotator = rotator;
        c.minimumDuration = 2f;
        c.speedMeter.maxValue = 600f;
        c.progressMeter.maxValue = 100f;
        var rotor = c.centrifugalMachine.gameObject.AddComponent<Rigidbody2D>();
        Lab.Next(next);
        Engine.RunFrame();

        float angle = 0f;
        Lab.Touch(TouchPhase.Began, Vector2.right);
        Lab.Until(() => angle >= degrees, 5f, () =>
        {
            angle = Mathf.Min(angle + 15f, degrees);
            Lab.Touch(TouchPhase.Moved, new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)));
        });
        Lab.Touch(TouchPhase.Ended, Vector2.zero);
        int scored = Lab.Scores().Length + 1;
        Lab.Until(() => Lab.Scores().Length == scored);
        Assert.Equal(1f, c.progressMeter.normalizedValue);
        // The rotor's angular drag, which the stand-in leaves out, slows it to a stop.
        Lab.Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == next, 10f,
                  () => rotor.angularVelocity *= 0.9f);
    }

    /// <summary>
    /// The mortar is poured into the first tube; a careful play pours half, taps the second tube to
    /// bring it under the mortar and pours the rest into it.
    /// </summary>
    static void Decant(bool careful, string next)
    {
        var c = Lab.Controller<MinigameHPFirstDecantationController>();
        c.interactiveLayer = 1 << Lab.Layer;
        c.fluidSystem = Lab.Fluid("Juice");
        c.fluidCounter = Lab.Counter(c.fluidSystem);
        c.t1.transform.position = new Vector2(-1, -2);
        c.t2.transform.position = new Vector2(2, -2);
        c.mortar.transform.position = new Vector2(-1, 2);
        foreach (var body in new[] { c.t1, c.t2, c.mortar })
        {
            body.AddComponent<BoxCollider2D>().isTrigger = true;
        }
        var juice = Lab.Particles(c.fluidSystem, c.mortar.transform.position, 20);
        Lab.Next(next);
        Engine.RunFrame();

        var first = careful ? juice.Take(10).ToList() : juice;
        Lab.Pour(first, c.t1.transform);
        if (careful)
        {
            Lab.Tap(c.t2.transform);
            // The fluid in the first tube goes where the tube goes.
            Lab.Until(() => Mathf.Abs(c.t2.transform.position.x + 1f) < 0.01f, 10f, () => Lab.Pour(first, c.t1.transform));
            Lab.Pour(juice.Skip(10), c.t2.transform);
        }
        Engine.RunFrame();
        Assert.True(c.nextButton.interactable);
        c.nextLevel();
    }

    /// <summary>
    /// Three quarters of the essence is the full mark; a sloppy play lets one tensile (waste)
    /// particle into the final tube too.
    /// </summary>
    static void Separate(bool careful)
    {
        var c = Lab.Controller<MinigameHPSecondDecantationController>();
        c.fluidSystem = Lab.Fluid("Essence");
        c.fluidCounter1 = Lab.Counter(c.fluidSystem);
        c.fluidCounter2 = Lab.Counter(c.fluidSystem);
        c.finalTube.transform.position = new Vector2(0, -2);
        c.finalTube.AddComponent<BoxCollider2D>().isTrigger = true;
        var essence = Lab.Particles(c.fluidSystem, new Vector2(0, 2), 8);
        var waste = Lab.Particles(c.fluidSystem, new Vector2(0, 2), 4, flags: FluidParticleType.TensileParticle);
        Engine.RunFrame();

        Lab.Pour(essence.Take(6), c.finalTube.transform);
        if (!careful) Lab.Pour(waste.Take(1), c.finalTube.transform);
        Engine.RunFrame();
        Assert.Equal("100%", c.progressText.text);
        c.nextLevel();
    }
}
