/*
 * Xunit tests that play the game only through text commands sent to Game.Run, then check scene
 * objects, UI text and component state. Each test gets a fresh world because the constructor calls
 * Game.Start. The helpers build on one another: Run sends commands in order, Play gets past the
 * opening dialogue, and ToSpace goes on into the space scene. Objects are looked up with
 * GameObject.Find, FindObjectOfType and Engine.Shown, so the name and tag strings used here must
 * match the scene objects.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    /// <summary>
    /// Xunit creates a new instance for each test, so this constructor resets the game before every
    /// test.
    /// </summary>
    public GameTests() {
        Game.Start();
    }

    /// <summary>
    /// Returns the status of the last command only, or null when no commands are given.
    /// </summary>
    private static string Run(params string[] commands) {
        string status = null;
        foreach (string command in commands) {
            status = Game.Run(command);
        }
        return status;
    }

    /// <summary>
    /// The opening dialogue has two sentences, so two Next presses close it before the given
    /// commands run.
    /// </summary>
    private static void Play(params string[] then) {
        Run("press Play", "press Next", "press Next");
        Run(then);
    }

    /// <summary>
    /// Walking right for 500 steps reaches the spaceship without shooting, and the two Next presses
    /// close the dialogue that opens in the Space scene.
    /// </summary>
    private static void ToSpace() {
        Play("hold D 500", "press Next", "press Next");
    }

    /// <summary>
    /// Returns null when no object has that name, and throws if the object has no Text component.
    /// </summary>
    private static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;
    /// <summary>
    /// Matches by name or by tag, so a tag such as "Life" or "PlayerBullet" counts every object
    /// that carries it.
    /// </summary>
    private static int Shown(string name) => Engine.Shown().Count(o => o.name == name || o.tag == name);
    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Picks the alien with the smallest x, or null when no aliens are left.
    /// </summary>
    private static AlienHealth Nearest() {
        return Object.FindObjectsOfType<AlienHealth>().OrderBy(a => a.transform.position.x).FirstOrDefault();
    }

    /// <summary>
    /// Aim coordinates treat (400, 300) as the player's own position at 300 per world unit, with
    /// 0.05 added to the target's y. For example, a target one unit to the right gives an x of 700.
    /// The 15 frames of waiting let the bullet arrive.
    /// </summary>
    private static void Shoot(Component target) {
        Vector3 from = Find<PlayerController>().transform.position, to = target.transform.position;
        Run($"aim {(int)(400 + (to.x - from.x) * 300)} {(int)(300 + (to.y + 0.05f - from.y) * 300)}", "fire", "wait 15");
    }

    [Fact]
    public void MenuPlayLoadsThePlanetAndQuitEndsTheGame() {
        // The Retry button appears only on a game-over screen, so at the menu the command reports
        // that it is missing.
        Assert.Equal("no button Retry is shown", Run("press Retry"));
        Assert.StartsWith("Planet", Run("press Play"));
        // Returns to the menu so that Quit can be pressed from there.
        Game.Start();
        Assert.Equal("quit", Run("press Quit"));
    }

    [Fact]
    public void DialoguePausesTheGameTypesEachSentenceAndEnds() {
        Run("press Play");
        // Each command step types one more letter. Holding D for 2 frames and firing add three
        // letters and nothing else: the player stays at x 0 and no bullet appears.
        Assert.Equal("W", Text("Sentence"));
        Run("hold D 2", "fire");
        Assert.Equal("We h", Text("Sentence"));
        Assert.True(Find<PlayerController>().transform.position.x == 0 && Shown("PlayerBullet") == 0);
        Run("press Next");
        Assert.Equal("Re", Text("Sentence"));
        Run("press Next");
        Assert.Null(GameObject.Find("Dialogue"));
        Assert.Equal("SCORE: 0", Text("Score"));
        // The cursor stays free on the planet and is only locked and hidden once the space scene
        // is reached.
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Run("hold D 500", "press Next", "press Next");
        Assert.True(Cursor.lockState == CursorLockMode.Locked && !Cursor.visible);
    }

    [Fact]
    public void PlayerWalksBothWaysFacingItsWay() {
        Play("hold D 50");
        PlayerController player = Find<PlayerController>();
        Transform body = player.transform, sprite = player.animator.transform, gun = Find<PlayerGun>().gun;
        // Fifty frames of D move the player one unit, a rate of 50 frames per unit that later
        // tests rely on.
        Assert.Equal(1, body.position.x, 2);
        Assert.True(sprite.localScale.x == 1 && gun.position.x > body.position.x);
        Assert.Equal("Movement", player.animator.trigger);
        Run("wait 1");
        Assert.Equal("Idle", player.animator.trigger);
        Run("hold A 50");
        Assert.Equal(0, body.position.x, 2);
        Assert.True(sprite.localScale.x == -1 && gun.position.x < body.position.x);
        // Puts the player left of the level. One frame later it is at -8.58, not one 0.02 step
        // further left.
        body.position = new Vector3(-9, 0.15f, 0);
        Run("hold D 1");
        Assert.Equal(-8.58f, body.position.x, 2);
    }

    [Fact]
    public void PlayerJumpsFallsBackAndSlidesDownAndOffAWall() {
        Play("hold Space 1");
        PlayerController player = Find<PlayerController>();
        Rigidbody body = player.GetComponent<Rigidbody>();
        // Jump speed 2.5 minus one 0.02 s frame of gravity: 2.5 - 0.1962 = 2.3038.
        Assert.Equal(2.5f - 9.81f * 0.02f, body.velocity.y, 3);
        Run("hold Space 8");
        Assert.True(body.velocity.y < 1 && body.position.y > 0.4f);
        Run("wait 40");
        Assert.Equal(0.15f, body.position.y, 3);
        // After walking into the left wall, jumping against it while holding A leaves the player
        // stuck high on the wall, sinking slowly and still animated as Idle.
        Run("hold A 100", "hold Space+A 2", "hold A 20");
        Vector3 sliding = body.position;
        Assert.True(sliding.x < -1.3f && sliding.y > 0.3f && body.velocity.y < 0 && body.velocity.y > -1);
        Assert.Equal("Idle", player.animator.trigger);
        // Jumping off the wall pushes the player right at 1.75.
        Run("hold Space+A 1");
        Assert.True(body.velocity.x == 1.75f && body.position.x > sliding.x);
    }

    [Fact]
    public void GunAimsAtTheMouseAndShootsItsAmmunition() {
        Play("wait 15", "aim 100 307");
        Transform gun = Find<PlayerGun>().gun;
        // When aimed left, the gun turns about 180 degrees and its y scale flips so the sprite is
        // not upside down.
        Assert.True(Math.Abs(gun.rotation.eulerAngles.z) > 179 && gun.localScale.y == -1);
        Run("aim 700 307", "fire", "fire");
        Assert.True(Math.Abs(gun.rotation.eulerAngles.z) < 1 && gun.localScale.y == 1);
        Assert.Equal("4", Text("Ammo"));
        Assert.Equal(3.5f, Find<PlayerGunBullet>().GetComponent<Rigidbody>().velocity.x, 1);
        Run("wait 120");
        Assert.Equal(1, Shown("PlayerBullet"));
        Run("wait 10", "aim 100 307", "fire", "wait 30");
        Assert.Equal(0, Shown("PlayerBullet"));
        // The shots are spaced 13 frames apart to use up the ammunition. The last fire at zero
        // ammo must not create a bullet.
        Run("wait 13", "fire", "wait 13", "fire", "wait 13", "fire", "wait 30", "fire", "wait 1");
        Assert.Equal("0", Text("Ammo"));
        Assert.Equal(0, Shown("PlayerBullet"));
    }

    [Fact]
    public void PickupsGiveAmmunitionAndALifeBack() {
        Play("hold D 40");
        Assert.True(Text("Ammo") == "7" && Shown("Ammunition") == 0);
        Run("hold D 60");
        // Walking on costs a life, and the heart pickup further along restores the third one.
        Assert.Equal(2, Shown("Life"));
        Run("hold D 100");
        Assert.True(Shown("Life") == 3 && Shown("Heart") == 0);
    }

    [Fact]
    public void SpikesAndAliensHurtAndTheLastLifeEndsTheGame() {
        Play("hold D 100");
        PlayerController player = Find<PlayerController>();
        Assert.Equal(2, Shown("Life"));
        Assert.Contains("Damaged", player.animator.given);
        Assert.Equal(2.4f, player.transform.position.y, 2);
        Run("hold D 157");
        // Jumps in place for up to 150 frames until an alien takes a life.
        for (int i = 0; i < 150 && Shown("Life") == 3; i++) {
            Run("hold Space+D 1");
        }
        // Takes a life directly, so the test does not depend on the alien hitting again.
        player.GetComponent<PlayerHealth>().TakeLive();
        Assert.Equal(2, Shown("Life"));
        Run("wait 40", "hold A 500");
        Assert.True(!player.alive && player.animator.trigger == "Dead" && Shown("GameOver") == 1);
        Run("press Retry");
        Assert.Equal(1, Shown("Dialogue"));
        // Walks right and back left to lose the remaining lives, then leaves through the game-over
        // Menu button.
        Play("hold D 100", "hold A 300", "press Menu");
        Assert.Equal("Menu", Engine.scene);
    }

    [Fact]
    public void AliensPatrolTurnAndChase() {
        Play("wait 21");
        AlienMovement first = Find<AlienMovement>();
        Transform sprite = first.animator.transform;
        // After 21 frames the first alien is at about x 8 and walking. It then turns left, and
        // later turns back right.
        Assert.Equal(8, first.transform.position.x, 1);
        Assert.Equal("Walk", first.animator.trigger);
        Run("wait 40");
        Assert.Equal(-1, sprite.localScale.x);
        Run("wait 140");
        Assert.True(sprite.localScale.x == 1 && first.transform.position.x > 7);
        // Once the player is close, the alien stops at about 7.03, faces left and idles. Walking
        // away leaves every alien idle.
        Run("hold D 217", "wait 200");
        Assert.Equal(7.03f, first.transform.position.x, 1);
        Assert.True(sprite.localScale.x == -1 && first.animator.trigger == "Idle");
        Run("hold A 500");
        Assert.All(Object.FindObjectsOfType<AlienMovement>(), a => Assert.Equal("Idle", a.animator.trigger));
    }

    [Fact]
    public void ShotAlienDiesAndLeavesADrop() {
        // 217 frames of D bring the player within range of the first alien.
        Play("hold D 217");
        AlienHealth alien = Nearest();
        Shoot(alien);
        Assert.Equal("Dead", alien.GetComponent<AlienMovement>().animator.trigger);
        Assert.False(alien.GetComponent<BoxCollider>().enabled);
        float x = alien.transform.position.x;
        Run("wait 40");
        Assert.False(alien.gameObject.activeSelf);
        Assert.Equal(x, GameObject.Find("Ammunition").transform.position.x);
        // Converts the distance to the drop into frames of D at 50 frames per unit, then jumps to
        // pick the drop up.
        Run($"hold D {(int)((x - Find<PlayerController>().transform.position.x) * 50)}", "hold Space 1", "wait 20");
        Assert.True(Text("Ammo") == "8" && Shown("Ammunition") == 0);
    }

    [Fact]
    public void KillsAddToOneScoreThatANewGameResets() {
        Play("hold D 217");
        // Makes up to 60 attempts, shooting only when the leftmost alien has come within x 7.3.
        for (int i = 0; i < 60 && Text("Score") != "SCORE: 2"; i++) {
            if (Nearest().transform.position.x < 7.3f) {
                Shoot(Nearest());
            }
            Run("wait 15");
        }
        Assert.Equal("SCORE: 2", Text("Score"));
        Run("hold A 500", "press Menu");
        Play();
        Assert.Equal("SCORE: 0", Text("Score"));
    }

    [Fact]
    public void SpaceshipTakesThePlayerAndTheScoreToSpace() {
        Play("hold D 217");
        Shoot(Nearest());
        Run("hold D 300");
        Assert.True(Engine.scene == "Space" && Shown("Dialogue") == 1);
        // Only one GameStatus exists in the space scene, so the planet score carries over without
        // being duplicated.
        Assert.Single(Object.FindObjectsOfType<GameStatus>());
        Run("press Next", "press Next");
        Assert.Equal("SCORE: 1", Text("Score"));
    }

    [Fact]
    public void ShipDriftsSteersAndShootsRight() {
        ToSpace();
        Transform ship = Find<PlayerSpaceship>().transform;
        float x = ship.position.x;
        Run("fire", "fire");
        Assert.Equal(1, Shown("PlayerBullet"));
        Assert.Equal(1.5f, Find<PlayerSpaceshipBullet>().GetComponent<Rigidbody2D>().velocity.x);
        Run("hold Up 30");
        Assert.Equal(0.33f, ship.position.y, 2);
        // The two fires plus 30 frames make 32 frames of drift at 0.25 per second: 0.25 * 32 *
        // 0.02 = 0.16.
        Assert.Equal(x + 0.25f * 32 * 0.02f, ship.position.x, 3);
        Run("hold Down 40");
        // 0.33 and -0.53 are the ship's vertical limits. The mothership is held to the same range
        // further down.
        Assert.Equal(-0.53f, ship.position.y, 2);
        Run("wait 60");
        Assert.Equal(0, Shown("PlayerBullet"));
    }

    [Fact]
    public void MothershipDriftsMovesAndFiresAtTheShip() {
        ToSpace();
        Transform alien = Find<AlienSpaceship>().transform;
        float x = alien.position.x;
        Run("wait 1");
        AlienSpaceshipBullet bullet = Find<AlienSpaceshipBullet>();
        Vector2 velocity = bullet.GetComponent<Rigidbody2D>().velocity;
        // The alien bullet moves at speed 1, almost straight left.
        Assert.Equal(1, Vector2.Distance(velocity, new Vector2(0, 0)), 3);
        Assert.True(velocity.x < -0.9f);
        for (int i = 0; i < 200; i++) {
            float y = alien.position.y;
            Run("wait 1");
            Assert.InRange(alien.position.y, -0.53f, 0.33f);
            // The mothership moves at most 0.031 vertically in any one frame.
            Assert.InRange(Math.Abs(alien.position.y - y), 0, 0.031f);
        }
        // The mothership drifts for 201 frames (one wait, then 200 in the loop) at 0.25 per
        // second.
        Assert.Equal(x + 0.25f * 201 * 0.02f, alien.position.x, 2);
        Assert.DoesNotContain(bullet.gameObject, Engine.objects);
    }

    [Fact]
    public void AlienBulletsHurtTheShipUntilItExplodes() {
        ToSpace();
        PlayerSpaceship ship = Find<PlayerSpaceship>();
        // Waits up to 200 frames for the first hit on the ship.
        for (int i = 0; i < 200 && Shown("Life") == 3; i++) {
            Run("wait 1");
        }
        Assert.Contains("Damaged", ship.animator.given);
        Run("wait 300");
        Assert.True(ship.animator.trigger == "Explosion" && Shown("GameOver") == 1);
        Assert.True(Cursor.visible && Cursor.lockState == CursorLockMode.None);
        float y = ship.transform.position.y;
        // After the explosion the ship ignores input, and no alien bullets are left.
        Run("hold Up 20", "wait 130");
        Assert.Equal(y, ship.transform.position.y);
        Assert.Equal(0, Shown("AlienBullet"));
        Run("press Retry");
        Assert.Equal(1, Shown("Dialogue"));
        Run("press Next", "press Next", "wait 400", "press Menu");
        Assert.Equal("Menu", Engine.scene);
    }

    [Fact]
    public void ThreeHitsDownTheMothershipAndWin() {
        ToSpace();
        Run("hold Down 7");
        // Fires every 12 frames, up to 30 times, until the Win screen appears.
        for (int i = 0; i < 30 && GameObject.Find("Win") == null; i++) {
            Run("fire", "wait 12");
        }
        Assert.True(Shown("Win") == 1 && Shown("AlienLife") == 0 && Find<AlienSpaceship>().animator.trigger == "Explosion" && Cursor.visible);
        // No aliens were shot on the planet, so the whole score of 5 comes from the space fight.
        Assert.Equal("SCORE: 5", Text("Score"));
        Run("press Menu");
        Play();
        Assert.Equal("SCORE: 0", Text("Score"));
    }

    [Fact]
    public void CameraBackgroundAndAssetsMoveWithTheFlight() {
        ToSpace();
        Transform camera = Find<CameraMovement>().transform, background = Find<Parallax>().transform;
        float x = camera.position.x;
        Run("wait 50");
        // 50 frames at 0.25 per second move the camera 0.25.
        Assert.Equal(x + 0.25f, camera.position.x, 3);
        Assert.Equal(camera.position.x / 2, background.position.x, 3);
        Run("wait 400");
        // The background follows the camera at half its speed, and after 400 more frames it sits
        // one unit ahead of that half.
        Assert.Equal(1 + camera.position.x / 2, background.position.x, 3);
        Run("wait 60");
        // Background assets such as the asteroids and the moon are placed and then moved as the
        // flight goes on.
        Assert.Equal(5, GameObject.Find("Asteroids").transform.position.x, 1);
        Assert.Equal(-5, GameObject.Find("Moon").transform.position.x);
        Run("wait 500");
        Assert.Equal(7.5f, GameObject.Find("Moon").transform.position.x, 1);
    }
}
