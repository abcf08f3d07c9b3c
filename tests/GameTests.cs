using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One class, so the tests run one at a time: the engine's state is static.
public class GameTests
{
    /// <summary>
    /// Restarts from the main menu and then runs the lines; Run alone goes on from the current
    /// state.
    /// </summary>
    static void Play(params string[] lines)
    {
        Example.Start();
        Run(lines);
    }

    static void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Example.Run(line);
        }
    }

    /// <summary>
    /// Gives a NullReferenceException for a missing or inactive object, not the named error of
    /// Example.Find.
    /// </summary>
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    [Fact]
    public void CharacterSelectWrapsAndKeepsTheChoice()
    {
        Play("Game LoadLevel Character Select");
        var select = Find<CharacterSelect>("Select2");
        // Presses ColorUp once per color from the current index to the end; from index 0 with
        // three colors that is three presses, which must wrap back to 0.
        for (var i = select.colorIndex; i < select.colorList.Count; i++)
        {
            Run("Select2 ColorUp");
        }
        Assert.Equal(0, select.colorIndex);
        // The checks below expect ColorDown from 0 to wrap to the last color, index 2, and the
        // body to end at index 1.
        Run("Select2 ColorDown", "Select2 BodyDown", "Select2 BodyUp", "Select2 BodyUp", "Select2 FaceDown", "Select2 FaceUp");
        var game = Game.instance;
        Assert.Equal(select.colorList[2], select.selectColor.color);
        Assert.Same(game.possibleBodies[1].texture, select.previewBody.texture);
        // Index 1 of the static choices belongs to the second player.
        Assert.Same(game.possibleBodies[1], Game.bodies[1]);
        Assert.Same(game.possibleJumpFaces[0], Game.jumpFaces[1]);
    }

    [Fact]
    public void ScenesChangeAndTheGameLivesOn()
    {
        Example.Start();
        var game = Game.instance;
        Run("Game LoadLevel Level");
        var crown = GameObject.Find("Crown");
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        // The implicit bool is false once the object is destroyed.
        Assert.True(game);
        // Set to 0 so the check after loading shows that the menu restores it to 1.
        Time.timeScale = 0;
        // Victory is inactive, so only FindObjectsOfTypeAll, which ignores the active flag, can
        // reach it.
        Resources.FindObjectsOfTypeAll<Victory>()[0].LoadLevel("Main Menu");
        // A bare "keys" just runs one frame.
        Run("keys");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        // The crown and the first Game object are destroyed by the scene change, while a new Game
        // instance exists.
        Assert.False(crown);
        Assert.False(game);
        Assert.True(Game.instance);
        Assert.Equal(1, Time.timeScale);
        Run("Game Quit");
        Assert.True(Application.quitRequested);
        // Reset by hand, since the flag is static and would stop Main's loop.
        Application.quitRequested = false;
    }

    [Fact]
    public void MusicFollowsTheSceneAndSoundsPlayOnce()
    {
        Example.Start();
        var game = Game.instance;
        Run("Game LoadLevel Character Select");
        Assert.Same(game.inGameMusic, game.aSource.clip);
        Run("Game LoadLevel Main Menu");
        Assert.Same(game.mainMenuMusic, game.aSource.clip);
        var clip = new AudioClip();
        Game.instance.PlaySound(clip);
        Assert.Equal(new[] { clip }, Game.instance.aSource.oneShots);
    }

    [Fact]
    public void PlayersWearTheirChoice()
    {
        Play("Game LoadLevel Character Select", "Select2 BodyUp", "Select2 FaceUp", "Game LoadLevel Level");
        var game = Game.instance;
        var player = Find<Player>("Player2");
        Assert.Same(game.possibleBodies[1], player.bodyImage.sprite);
        Assert.Same(game.possibleJumpFaces[1], player.jumpFaceImage.sprite);
        Assert.Same(game.possibleBodies[0], Find<Player>("Player1").bodyImage.sprite);
        Assert.NotEqual(default, Game.colors[1]);
        // Renderers with IgnoreColorChange keep the default color; the rest take the player's
        // color.
        Assert.All(player.GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(r.GetComponent<IgnoreColorChange>() ? default : Game.colors[1], r.color));
    }

    [Fact]
    public void PlayersRunAndJumpOnlyFromTheGround()
    {
        // "land" sends OnTriggerEnter2D, putting the player on the ground before A is held for one
        // frame.
        Play("Game LoadLevel Level", "land Player1", "keys A");
        var player = Find<Player>("Player1");
        var body = player.GetComponent<Rigidbody2D>();
        var collider = player.GetComponent<Collider2D>();
        var animator = player.GetComponent<Animator>().parameters;
        Assert.Equal(-player.speed, body.velocity.x);
        Assert.True(player.transform.localScale.x > 0);
        Assert.Equal(player.speed, animator["walkSpeed"]);
        Assert.Null(collider.sharedMaterial);
        // Landing makes a poof through Instantiate, whose clones carry the (Clone) suffix.
        Assert.NotNull(GameObject.Find("Poof(Clone)"));
        Run("keys D");
        Assert.Equal(player.speed, body.velocity.x);
        Assert.True(player.transform.localScale.x < 0);
        Run("keys Space");
        Assert.Equal(player.jumpSpeed, body.velocity.y);
        Assert.Equal(true, animator["jump"]);
        // Releasing the keys and leaving the ground clears the jump flag and applies the slippy
        // material; the next Space, in the air, sets no jump.
        Run("keys", "leave Player1");
        Assert.Equal(false, animator["jump"]);
        Assert.Same(player.slippyMat, collider.sharedMaterial);
        Run("keys Space");
        Assert.Equal(false, animator["jump"]);
        // Fifty frames, after which the poof must be gone.
        Run("wait 1");
        Assert.Null(GameObject.Find("Poof(Clone)"));
    }

    [Fact]
    public void TheWearerScores()
    {
        Play("Game LoadLevel Level", "touch Player1 Crown", "wait 1");
        var player = Find<Player>("Player1");
        Assert.Same(player.transform.Find("Head"), Crown.instance.transform.parent);
        // About one second of wearing the crown must give points within this range.
        Assert.InRange(player.points, 0.85f, 1.05f);
        // With time frozen the frame adds no points, so the bar shows exactly points over the sum
        // of pointsToWin and tickRate.
        Time.timeScale = 0;
        Run("keys");
        Assert.Equal(player.points / (Game.pointsToWin + Game.tickRate), player.progressBar.uvRect.width);
    }

    [Fact]
    public void ABumpKnocksTheCrownOff()
    {
        // The crown is checked only after the second bump, 0.6 seconds after the first.
        Play("Game LoadLevel Level", "touch Player1 Crown", "touch Player2 Player1", "wait 0.6", "touch Player2 Player1");
        var crown = Crown.instance;
        var wearer = Find<Player>("Player1");
        var points = wearer.points;
        Assert.Null(crown.transform.parent);
        Assert.False(wearer.hasCrown);
        Assert.InRange(Mathf.Abs(crown.GetComponent<Rigidbody2D>().velocity.x), crown.maxPopOffSpeed / 2, crown.maxPopOffSpeed);
        // Right after the knock-off, a touch does not pick the crown up and the former wearer
        // earns nothing for two seconds; after that wait, a touch does.
        Run("touch Player1 Player2", "touch Player2 Crown", "wait 2");
        Assert.Equal(points, wearer.points);
        Assert.Null(crown.transform.parent);
        Run("touch Player2 Crown", "touch Player1 Player2");
        Assert.Same(GameObject.Find("Player2").transform.Find("Head"), crown.transform.parent);
    }

    [Fact]
    public void PassingPointsToWinEndsTheMatch()
    {
        // 510 frames, after which the points stop rising, time is frozen and the winner is named.
        Play("Game LoadLevel Level", "touch Player2 Crown", "wait 10.2");
        var player = Find<Player>("Player2");
        var points = player.points;
        Run("wait 1");
        Assert.Equal(points, player.points);
        Assert.Equal(0, Time.timeScale);
        // Expects Build's "{id}" to become 2 for Player2, whose playerId is 1.
        Assert.Equal("Player 2 wins!", Find<Victory>("Victory").victoryText.text);
    }
}
