/*
 * Runs the game's scenes one xUnit fact per feature, using Run, Find and FindAll from SceneTest.
 * Each test drives input and time with command strings passed to Run, such as "aim", "click",
 * "press" and "wait" in seconds. It then checks the text Run returns, which holds what the stubs
 * print ([text], [sound], [mixer], [analytics] and so on), together with the objects still found
 * and their state. Destroyed objects are checked with == null, which the stub Object turns true
 * once a destroy has taken effect at the end of a frame.
 */
using System;
using System.IO;
using System.Linq;
using BlowTheHenDown;
using Cyteria.UISystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the game lets the player do or does on its own, in play order.
/// </summary>
public class JobTests : SceneTest
{
    /// <summary>
    /// Counts each call to Out and then defers to the real fade, so a test can tell how often the
    /// screen faded out.
    /// </summary>
    class CountingFade : UIScreenFade
    {
        public int outs;

        public override WaitForSeconds Out(bool fadeVolume = true)
        {
            outs++;
            return base.Out(fadeVolume);
        }
    }

    /// <summary>
    /// Each search starts where the previous part was found, so the parts must appear in the given
    /// order. For example, with printed "ab" and parts "b", "a", the search finds b at 1 and then
    /// looks for a from index 1, finds nothing, and the check fails.
    /// </summary>
    static void InOrder(string printed, params string[] parts)
    {
        int at = 0;
        foreach (string part in parts)
        {
            at = printed.IndexOf(part, at, StringComparison.Ordinal);
            Assert.True(at >= 0, part + " missing or out of order");
        }
    }

    /// <summary>
    /// Single throws unless exactly one Pickable is in the picked state, so this also proves the
    /// click took one hen and no more.
    /// </summary>
    Pickable PickHen()
    {
        Run("aim Hen", "click");
        return FindAll<Pickable>().Single(p => p.state == PickState.picked);
    }

    [Fact]
    public void MainMenuFadesOutOnceAndHandsOnToTheIntro()
    {
        // The counter sits on the same object as the scene's fade and is handed to Main, so Main's
        // fade-outs go through it.
        var fade = Find<UIScreenFade>().gameObject.AddComponent<CountingFade>();
        fade.fadeOnStart = false;
        fade.fadeImage = Find<Image>();
        Find<Main>().screenFade = fade;
        // StartGame is sent twice, 0.2 s apart. At 0.46 s after the first one the screen is nearly
        // opaque and muted while the intro is not yet loaded. By 0.52 s it is loaded, and outs of
        // 1 shows that the second StartGame started no second fade.
        Run("wait 0.6", StartGame, "wait 0.2", StartGame, "wait 0.26");
        Assert.True(fade.fadeImage.color.a > 0.9f && AudioListener.volume < 0.1f);
        Assert.Null(Find<IntroManager>());
        Run("wait 0.06");
        Assert.NotNull(Find<IntroManager>());
        Assert.Null(Find<Main>());
        Assert.Equal(1, fade.outs);
    }

    [Fact]
    public void IntroSaysEachLineUnderItsSubtitleThenStartsTheLevel()
    {
        string printed = Run(StartGame, PastIntro);
        // The Text stub prints only on a change, so this empty line marks each time the subtitle
        // is cleared after a spoken line.
        string erased = "[text] Subtitles: " + Environment.NewLine;
        InOrder(printed, "[mixer] Intro", "[text] Subtitles: Arrg these damn hens", "[sound] Captain: intro_01", erased,
            "[text] Subtitles: Of course", "[sound] Captain: intro_02", erased,
            "[text] Subtitles: Ahoy jim lad", "[sound] Captain: intro_03", erased, "[mixer] InGame");
        Assert.Null(Find<IntroManager>());
        Assert.NotNull(Find<Picker>());
        Assert.Equal("", Find<Text>().text);
        Assert.True(Find<Image>().color.a < 0.01f);
    }

    [Fact]
    public void SkippedIntroStartsTheRound()
    {
        string printed = Run(StartGame, "wait 1", "press IntroManager.Skip", "wait 0.6");
        Assert.DoesNotContain("intro_02", printed);
        Assert.Contains("[mixer] InGame", printed);
        // The last printed line must be the in-game menu, so nothing else is printed after the
        // round starts.
        Assert.EndsWith("menu InGameMenu", printed.Trim());
        Assert.True(GameManager.instance.inGame);
        Assert.True(Find<FlocManager>().ElapsedTime > 0);
    }

    [Fact]
    public void FlockLaysEggsThatHatchWhileTheirShellsShrinkAndGo()
    {
        Run(StartGame, PastIntro);
        Transform shell = null;
        // This polls for up to 40 half-second waits, 20 s in all, and stops as soon as an egg
        // shell clone exists.
        for (int i = 0; i < 40 && !shell; i++)
        {
            Run("wait 0.5");
            shell = FindAll<Transform>().FirstOrDefault(t => t.name == "EggShell(Clone)");
        }
        Assert.True(FindAll<Chicken>().Length > 5);
        // The pieces are taken before waiting, so that they can still be checked after the shell
        // lets go of them.
        var pieces = Enumerable.Range(0, shell.childCount).Select(shell.GetChild).ToList();
        Run("wait 2.6");
        Assert.All(pieces, piece => Assert.True(piece.localScale.x < 1));
        Run("wait 0.5");
        // A destroyed piece compares equal to null through the stub's Object equality, so this
        // proves each piece was destroyed.
        Assert.All(pieces, piece => Assert.True(piece == null));
    }

    [Fact]
    public void HenIdlesIsHeldThrownAndLandsUprightAndLeavesADeadHen()
    {
        string[] tricks = { "LookRight", "LookLeft", "Pick", "Jump" };
        Run(StartGame, PastIntro);
        // At the start of the round, at least one animator must be playing one of the idle tricks.
        Assert.Contains(FindAll<Animator>(), a => tricks.Any(a.GetBool));
        Pickable hen = PickHen();
        var animator = hen.GetComponent<Chicken>().animator;
        var agent = hen.GetComponent<NavMeshAgent>();
        Assert.False(agent.enabled);
        Assert.DoesNotContain(tricks, animator.GetBool);
        Run("wait 0.5", "aim 0 0 0", "click", "wait 0.3");
        Assert.Equal(PickState.throwed, hen.state);
        Assert.False(agent.enabled || animator.GetBool("Grounded"));
        Assert.True(hen.transform.forward.z > 0.2f);
        Run("wait 1");
        Assert.Equal(PickState.grounded, hen.state);
        Assert.True(agent.enabled && animator.GetBool("Grounded"));
        // If the rotated up vector matches world up within 1e-3, the hen stands upright after
        // landing.
        Assert.True(Vector3.Distance(hen.transform.rotation * Vector3.up, Vector3.up) < 1e-3f);
        hen.GetComponent<Chicken>().Kill();
        Run("wait 0.1");
        Assert.Contains(FindAll<AutoDestroy>(), d => d.name == "DeadHen(Clone)");
        Run("wait 5");
        // The dead hen removes itself within 5 s, so no AutoDestroy is left.
        Assert.Empty(FindAll<AutoDestroy>());
    }

    [Fact]
    public void HoveredHenIsPickedEasedToTheHandAndThrownOverboard()
    {
        Run(StartGame, PastIntro, "aim Hen", "wait 0.1");
        // The hovered hen is the only one whose highlight mesh shows the "Highlight" material, and
        // Single insists on exactly one.
        Pickable hen = FindAll<Pickable>().Single(p => p.meshToHighlight && p.meshToHighlight.material.name == "Highlight");
        Run("click", "wait 0.5");
        Assert.Equal(PickState.picked, hen.state);
        Assert.True(Vector3.Distance(hen.transform.position, Find<Picker>().pickedPoint.position) < 0.05f);
        Assert.Equal("Feathers", hen.meshToHighlight.material.name);
        Run("aim 8 1 -4", "click", "wait 2");
        Assert.True(hen == null);
        // After the hen goes overboard, the flock count must match the chickens still alive.
        Assert.Equal(FindAll<Chicken>().Length, Find<FlocManager>().flocNumber);
    }

    [Fact]
    public void CannonFiresThePlacedHenAndTakesNothingUntilClean()
    {
        Run(StartGame, PastIntro);
        Pickable hen = PickHen();
        var cannon = Find<Cannon>();
        // Clicking the cannon while holding a hen closes the cannon first, and the hen stays
        // picked until the shot.
        string printed = Run("wait 0.5", "aim Cannon", "click", "wait 0.5");
        Assert.Contains("[sound] Cannon: cannon_close", printed);
        Assert.Equal(PickState.picked, hen.state);
        // The shot comes between 0.5 and 1.05 s after the click.
        printed = Run("wait 0.55");
        Assert.Contains("[sound] Cannon: cannon_fire", printed);
        Assert.Equal(PickState.throwed, hen.state);
        Assert.True(hen.rigidbody.velocity.magnitude > 50);
        Assert.True(cannon.explosionParticles.activeSelf);
        Assert.False(cannon.isFree);
        Run("wait 1");
        Assert.True(cannon.isFree);
        Assert.False(cannon.explosionParticles.activeSelf);
        Run("wait 3");
        Assert.True(hen == null);
        // Once the cannon is free again, pressing U prints the closing sound a second time.
        Assert.Contains("[sound] Cannon: cannon_close", Run("key U"));
    }

    [Fact]
    public void ThrownBombKillsTheHensNearItsExplosion()
    {
        Run(StartGame, PastIntro, "aim Bomb", "click", "wait 2");
        var bomb = Find<Bomb>();
        Assert.Null(Find<Explosion>());
        Run("aim 0 0 -2", "click", "wait 1.4");
        // Hens are sorted by distance before the blast, using a 2.5 unit radius, so that after the
        // blast the near ones can be checked as destroyed and the far ones as alive.
        var near = FindAll<Chicken>().Where(c => Vector3.Distance(c.transform.position, bomb.transform.position) <= 2.5f).ToList();
        var far = FindAll<Chicken>().Except(near).ToList();
        Assert.NotEmpty(near);
        Run("wait 0.2");
        var explosion = Find<Explosion>();
        Assert.True(bomb == null);
        Assert.All(near, hen => Assert.True(hen == null));
        Assert.All(far, hen => Assert.True(hen != null));
        Run("wait 1");
        // One second into the explosion its light is still on but inside the given range.
        Assert.InRange(explosion.light.intensity, 0.1f, 7.9f);
        Run("wait 1");
        Assert.True(explosion == null);
    }

    [Fact]
    public void JumpZoneLaunchesAFreeHenAndNotAHeldOne()
    {
        Run(StartGame, PastIntro);
        Pickable held = PickHen();
        Pickable free = FindAll<Pickable>().First(p => p.state == PickState.grounded && !(p is Bomb));
        // The chained assignment puts both hens at the jump zone's position at the same moment.
        free.transform.position = held.transform.position = Find<Jump>().transform.position;
        Run("wait 0.02");
        Assert.Equal(PickState.throwed, free.state);
        // Only the hen on the ground is launched, upward and along +x. The held hen keeps its
        // picked state.
        Assert.True(free.rigidbody.velocity.x > 5 && free.rigidbody.velocity.y > 5);
        Assert.Equal(PickState.picked, held.state);
    }

    [Fact]
    public void AttractedHenWalksThePointsToTheJumpZoneAndOverboard()
    {
        Run(StartGame, PastIntro);
        bool attracted = false;
        // The listener records whether the activator's event fired at all.
        Find<AttractorActivator>().onAttract.AddListener(() => attracted = true);
        Pickable hen = PickHen();
        Run("wait 0.5", "aim Activator", "click", "wait 2");
        Assert.True(attracted);
        Assert.True(hen.GetComponent<Chicken>().animator.GetFloat("Speed") > 1);
        // This polls for up to 10 s, until the walking hen has been launched.
        for (int i = 0; i < 20 && hen.state != PickState.throwed; i++)
            Run("wait 0.5");
        Assert.True(hen.transform.position.x > 5);
        Run("wait 3");
        Assert.True(hen == null);
    }

    [Fact]
    public void CaptainSpeaksAtMostOnceInFiveSecondsAndNeverOverALine()
    {
        var activator = Find<AttractorActivator>();
        var said = new System.Collections.Generic.List<float>();
        // The test invokes the attractor every 0.1 s for 30 s and notes the time before each wait
        // in which the captain spoke.
        for (int i = 0; i < 300; i++)
        {
            float now = Time.time;
            activator.onAttract.Invoke();
            if (Run("wait 0.1").Contains("[sound] Captain: "))
                said.Add(now);
        }
        Assert.True(said.Count >= 5);
        for (int i = 1; i < said.Count; i++)
            Assert.True(said[i] - said[i - 1] > 4.9f);
        // The clip is 441000 samples at 44100 Hz, which is 10 s. The following 9 s of attracting
        // must therefore all fall while it plays.
        Find<CaptnSpeaking>().GetComponent<AudioSource>().PlayOneShot(AudioClip.Create("long", 441000, 1, 44100, false));
        for (int i = 0; i < 90; i++)
        {
            activator.onAttract.Invoke();
            Assert.DoesNotContain("quick_01", Run("wait 0.1"));
        }
    }

    [Fact]
    public void AmbientSoundsVaryAndNeverRepeatAtOnce()
    {
        // Only ambient sound lines from 60 s of play are kept. There must be at least six, and no
        // line may equal the one before it.
        var played = Run("wait 60").Split(Environment.NewLine).Where(line => line.StartsWith("[sound] Ambient: ")).ToList();
        Assert.True(played.Count >= 6);
        for (int i = 1; i < played.Count; i++)
            Assert.NotEqual(played[i - 1], played[i]);
        float pitch = Find<SoundManager>().GetComponent<AudioSource>().pitch;
        Assert.InRange(pitch, 0.9f, 1.1f);
        // The pitch must be varied within 0.9 to 1.1 and may not stay at exactly 1.
        Assert.NotEqual(1, pitch);
    }

    [Fact]
    public void TooManyHensSinkTheShipAndReloadTheScene()
    {
        string printed = Run(StartGame, PastIntro);
        var gameManager = GameManager.instance;
        // This waits up to 200 s, one second at a time, until the ship sinks.
        for (int i = 0; i < 200 && !printed.Contains("End Negative"); i++)
            printed = Run("wait 1");
        Assert.Contains("[analytics] endGame victory=0, elapsed_time=", printed);
        Assert.Contains("[sound] BadEnd: bad_end", printed);
        Assert.True(gameManager.sea.GetBool("Sink"));
        // The reload happens between 10.7 and 11.9 s after the sinking was seen, and a new
        // GameManager shows that it happened.
        Run("wait 10.7");
        Assert.Same(gameManager, GameManager.instance);
        Run("wait 1.2");
        Assert.NotSame(gameManager, GameManager.instance);
        Assert.NotNull(Find<Main>());
    }

    [Fact]
    public void NoHenLeftShowsTheEndBlock()
    {
        Run(StartGame, PastIntro);
        foreach (var hen in FindAll<Chicken>())
            hen.Kill();
        string printed = Run("wait 0.1");
        Assert.Contains("End Positive", printed);
        Assert.Contains("[analytics] endGame victory=1", printed);
        printed = Run("wait 3.6");
        Assert.Contains("[mixer] Intro", printed);
        Assert.EndsWith("menu EndMenu", printed.Trim());
        Assert.Null(Find<Picker>());
        Assert.NotNull(FindAll<Transform>().FirstOrDefault(t => t.name == "EndBlock"));
    }

    [Fact]
    public void ReportsCountGamesAcrossRunsAndOpenLinks()
    {
        // The count is read before reporting, so the report must state one more game than was
        // stored, and it must also be saved to the prefs file.
        int played = PlayerPrefs.GetInt("PlayedGames", 0) + 1;
        string printed = Run("press GameManager.ReportStart", "press GameManager.ReportSocial 1", "press GameManager.OpenUrl https://example.org/game");
        Assert.Contains("[analytics] startGame playedGames=" + played, printed);
        Assert.Contains("PlayedGames=" + played, File.ReadAllText("PlayerPrefs.txt"));
        Assert.Contains("[analytics] social type=Twitter", printed);
        Assert.Contains("[url] https://example.org/game", printed);
    }

    [Fact]
    public void PauseStopsTimeAndFreesTheCursor()
    {
        Run(StartGame, PastIntro);
        bool paused = false, resumed = false;
        var pauseManager = Find<PauseManager>();
        pauseManager.onPause.AddListener(() => paused = true);
        pauseManager.onResume.AddListener(() => resumed = true);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Run("press PauseManager.TogglePause");
        // This records the time at the pause, so the test can check that a 1 s wait leaves it
        // unchanged.
        float time = Time.time;
        Run("wait 1");
        Assert.True(paused && PauseManager.inPause);
        Assert.Equal(time, Time.time);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Run("press PauseManager.TogglePause", "wait 0.1");
        Assert.True(resumed);
        Assert.True(Time.time > time);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void SceneLoaderLoadsAfterTheFadeAndExits()
    {
        var gameManager = GameManager.instance;
        // The load must not have happened at 0.78 s but must have happened by 0.82 s.
        Run("press SceneLoader.LoadScene 1", "wait 0.78");
        Assert.Same(gameManager, GameManager.instance);
        Run("wait 0.04");
        Assert.NotSame(gameManager, GameManager.instance);
        gameManager = GameManager.instance;
        Run("press SceneLoader.LoadMainScene", "wait 0.82");
        Assert.NotSame(gameManager, GameManager.instance);
        Assert.Equal("Ship", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Contains("Exit from application", Run("press SceneLoader.Exit"));
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void PropsBobAndWobble()
    {
        Transform barrel = Find<Buyoancy>().transform, flag = Find<PerlinRotation>().transform;
        var heights = new System.Collections.Generic.List<float>();
        var tilts = new System.Collections.Generic.List<float>();
        for (int i = 0; i < 30; i++)
        {
            Run("wait 0.2");
            heights.Add(barrel.position.y);
            tilts.Add(Vector3.Distance(flag.rotation * Vector3.up, Vector3.up));
            // The flag's forward stays on world +x, so any tilt of its up vector is a roll about
            // that axis.
            Assert.True(Vector3.Distance(flag.rotation * Vector3.forward, Vector3.right) < 0.001f);
        }
        // These ranges require the barrel's swing between its lowest and highest sample to be at
        // least 0.2 (-2.1 to -1.9) and at most 0.6 (-2.3 to -1.7).
        Assert.InRange(heights.Min(), -2.3f, -2.1f);
        Assert.InRange(heights.Max(), -1.9f, -1.7f);
        // A distance of d between unit up vectors is a tilt of 2·asin(d/2), so the limit of 0.35
        // allows about 20 degrees.
        Assert.True(tilts.Max() > 0.01f && tilts.Max() < 0.35f);
    }
}
