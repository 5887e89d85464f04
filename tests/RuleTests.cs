/*
 * Checks game rules on the seeded scene that SceneTest starts: sentence lookup by clip name, the
 * nearest attract point and its reach, the flock's win and loss limits, the throw cooldown and egg
 * laying. Each test finds scene objects, sets fields or calls methods directly, and moves time
 * forward with Run wait commands so each threshold sits between a value just under it and one just
 * over it.
 */
using BlowTheHenDown;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void SentenceIsFoundByClipNameAndAnUnknownClipGivesEmpty()
    {
        var sentences = Find<Sentences>();
        // Only the clip name matters here; the one-sample clips exist just to carry it.
        Assert.Equal("Scallywag", sentences.GetSentence(AudioClip.Create("insult_01", 1, 1, 1, false)));
        Assert.Equal("", sentences.GetSentence(AudioClip.Create("unknown", 1, 1, 1, false)));
    }

    [Fact]
    public void NearestAttractPointWinsTiesKeepTheFirstAndReachIsUnderFourUnits()
    {
        var manager = Find<AttractorManager>();
        Assert.Same(manager.attractPoints[1], manager.GetNearestAttractPoint(new Vector3(3, 0, 1)));
        Assert.Same(manager.attractPoints[0], manager.GetNearestAttractPoint(new Vector3(2, 0, 0)));
        Assert.True(manager.attractPoints[0].Reached(new Vector3(3.99f, 0, 0)));
        Assert.False(manager.attractPoints[0].Reached(new Vector3(4, 0, 0)));
    }

    [Fact]
    public void FlockIsLostPastItsLimitWonAtZeroAndLaysOnlyUnderItsTarget()
    {
        var floc = Find<FlocManager>();
        floc.flocNumber = 20;
        Assert.False(floc.GetOver);
        // Since 20 is not over and 21 is, the loss check is strictly greater than 20.
        floc.flocNumber = 21;
        Assert.True(floc.GetOver);
        Assert.False(floc.Resolved);
        floc.flocNumber = 0;
        Assert.True(floc.Resolved);
        // A one-key curve gives 0.2 at every time, so the run must end with no egg and still five
        // hens.
        floc.flocControl = new AnimationCurve(new Keyframe(0, 0.2f));
        Run(StartGame, PastIntro, "wait 20");
        Assert.Empty(FindAll<Egg>());
        Assert.Equal(5, FindAll<Chicken>().Length);
    }

    [Fact]
    public void ThrownItemCannotBePickedForHalfASecond()
    {
        Pickable hen = FindAll<Chicken>()[0].pickable;
        hen.Pick();
        Assert.False(hen.isPickable);
        hen.Throw(Vector3.up, 1);
        Run("wait 0.46");
        Assert.False(hen.isPickable);
        // Together, 0.46 and 0.52 seconds bracket the half-second lock.
        Run("wait 0.06");
        Assert.True(hen.isPickable);
    }

    [Fact]
    public void HenLaysOnlyWhenFreeAndOnceInFiveSeconds()
    {
        Chicken[] hens = FindAll<Chicken>();
        hens[1].pickable.Pick();
        hens[1].DropEgg();
        Assert.Empty(FindAll<Egg>());
        hens[0].DropEgg();
        hens[0].DropEgg();
        Assert.Single(FindAll<Egg>());
        Run("wait 4.9");
        // The count is read again after the wait, so only this hen's next call is compared.
        int eggs = FindAll<Egg>().Length;
        hens[0].DropEgg();
        Assert.Equal(eggs, FindAll<Egg>().Length);
        Run("wait 0.2");
        hens[0].DropEgg();
        Assert.Equal(eggs + 1, FindAll<Egg>().Length);
    }
}
