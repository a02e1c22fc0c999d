// The prefab assets the scenes point at: FirebaseUtil with the remote-config defaults, ServerUtil,
// NotificationUtil, AdMobUtil, Music, the 8 game cells and the 7 level-thumbnail cells.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the prefab objects that the scene builders hand to controllers and popups. Create makes a
/// new set on each call.
/// </summary>
internal class Prefabs
{
    public GameObject FirebaseUtil, ServerUtil, NotificationUtil, AdMobUtil, Music;
    public GameObject[] Cells, CellImages;

    // Second/point pairs on sale in PopupAddSecond (one button each).
    public static readonly int[,] SecondPoints = { { 10, 100 }, { 20, 180 }, { 30, 250 } };

    /// <summary>
    /// Every prefab is built inside the Host.PrefabScope using block, and the scope is disposed
    /// when the block is left, even if a step throws.
    /// </summary>
    public static Prefabs Create()
    {
        var p = new Prefabs();
        using (Host.PrefabScope())
        {
            p.FirebaseUtil = FirebasePrefab();
            p.ServerUtil = new GameObject("ServerUtil");
            p.ServerUtil.AddComponent<ServerUtil>();
            p.NotificationUtil = new GameObject("NotificationUtil");
            p.NotificationUtil.AddComponent<NotificationUtil>();
            p.AdMobUtil = new GameObject("AdMobUtil");
            p.AdMobUtil.AddComponent<AdMobUtil>();
            p.Music = new GameObject("Music");
            p.Music.AddComponent<AudioSource>();
            // The clips go in the order none, home, game, and Music gets them alongside the
            // AudioSource added just above.
            p.Music.AddComponent<Music>().Clips = new AudioClip[] { Ui.Clip("MusicNone"), Ui.Clip("MusicHome"), Ui.Clip("MusicGame") };
            p.Cells = CellPrefabs();
            p.CellImages = CellImagePrefabs();
        }
        return p;
    }

    // Every key Initializer.ProcessFetchRemoteConfig reads.
    public static global::RemoteConfig.ConfigKeyValue[] RemoteDefaults()
    {
        // The point_info tail is the pair count, then each second/point pair. With the three
        // SecondPoints pairs the value ends in ",10,6,3,3,10,100,20,180,30,250", and adding a pair
        // changes both the count and the tail.
        string pairs = "";
        for (int i = 0; i < SecondPoints.GetLength(0); i++)
            pairs += "," + SecondPoints[i, 0] + "," + SecondPoints[i, 1];
        // One URL feeds both server_url and my_game_image_url, so both settings point at the same
        // game server.
        string url = StandIns.GameServer.Url;
        string[,] kv =
        {
            { "ad_random_base", "3" },
            { "ad_display_second", "1" },
            // reward, reward click, invite, invite receive; 1 range: levels 1-400 gold/silver/bronze; second/point pairs
            { "point_info", "200,200,400,1000,1,1,400,10,6,3," + SecondPoints.GetLength(0) + pairs },
            { "my_game_image_version", "0" },
            { "my_game_image_url", url + "/my_game_image" },
            { "my_games_link", "1,market://details?id=com.example.mygame,itms-apps://itunes.apple.com/app/id0000000001" },
            { "is_write_result_log", "1" },
            { "server_url", url },
            { "ad_start_level", "10" },
            { "notify_hour", "12" },
            { "notify_minute", "30" },
            { "notify_interval_hour", "72" },
        };
        // One entry per row of kv, with key and value copied in the table's order.
        var configs = new global::RemoteConfig.ConfigKeyValue[kv.GetLength(0)];
        for (int i = 0; i < configs.Length; i++)
        {
            configs[i].key = kv[i, 0];
            configs[i].value = kv[i, 1];
        }
        return configs;
    }

    static GameObject FirebasePrefab()
    {
        var go = new GameObject("FirebaseUtil");
        var f = go.AddComponent<global::FirebaseUtil>();
        f.webClientId = "000000000000-webclient.apps.googleusercontent.com";
        // FirebaseUtil carries the same default table that RemoteDefaults builds, so the keys read
        // at launch have values before any fetch.
        f.Configs = RemoteDefaults();
        f.PackageNameAndroid = "com.example.puzzlegame";
        f.PackageNameiOS = "com.example.puzzlegame";
        f.LinkUrl = "https://example.page.link";
        f.FailBackURL = "https://example.com/puzzlegame";
        f.DatabaseUrl = "https://example-puzzlegame.firebaseio.com/";
        f.P12Filename = "example-puzzlegame.p12";
        f.ServiceAccountEmail = "service@example-puzzlegame.iam.gserviceaccount.com";
        f.P12Password = "notasecret";
        return go;
    }

    /// <summary>
    /// The four frames are the same sprite, so every frame index shows the same medal picture.
    /// </summary>
    static Cell.SpriteArray[] CellSprites(string name)
    {
        var s = Ui.Sprite(name);
        return new Cell.SpriteArray[] { new Cell.SpriteArray { Sprites = new Sprite[] { s, s, s, s } } };
    }

    static CellImage.SpriteArray[] ImageSprites(string name)
    {
        // The thumbnail sprites are 64 x 64, matching the 64 px thumbnail images built in
        // CellImagePrefabs.
        var s = Ui.Sprite(name, 64, 64);
        return new CellImage.SpriteArray[] { new CellImage.SpriteArray { Sprites = new Sprite[] { s, s, s, s } } };
    }

    // CellMngr's order: Cell0..Cell5, Cell10 (start), Cell20 (finish); 128 px sprites at 100 ppu.
    static GameObject[] CellPrefabs()
    {
        // The array order is the prefab index order. Index 6 is Cell10 (start), index 7 is Cell20
        // (finish), and indices 0 to 5 are Cell0 to Cell5.
        Type[] types = { typeof(Cell0), typeof(Cell1), typeof(Cell2), typeof(Cell3), typeof(Cell4), typeof(Cell5), typeof(Cell10), typeof(Cell20) };
        var prefabs = new GameObject[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            var go = new GameObject(types[i].Name);
            go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("cell-normal");
            // 1.28 world units is a 128 px sprite at 100 pixels per unit, so the collider covers
            // the whole tile that a tap aims at.
            go.AddComponent<BoxCollider2D>().size = new Vector2(1.28f, 1.28f);
            // AddComponent(Type) returns a Component, so it is cast to Cell to set the shared
            // sprite fields.
            var cell = (Cell)go.AddComponent(types[i]);
            cell.SpritesNormal = new Sprite[] { Ui.Sprite("cell-normal") };
            cell.SpritesConnected = new Sprite[] { Ui.Sprite("cell-connected") };
            cell.SpritesComplete = CellSprites("cell-gold");
            cell.SpritesCompleteSilver = CellSprites("cell-silver");
            cell.SpritesCompleteBronze = CellSprites("cell-bronze");
            // The particle system sits on an inactive child named PS under the cell.
            cell.PS = Ui.Obj("PS", go.transform, false).AddComponent<ParticleSystem>();
            prefabs[i] = go;
        }
        return prefabs;
    }

    // LevelButton's order: types 1..5, start, finish.
    static GameObject[] CellImagePrefabs()
    {
        // The order is types 1 to 5, then start and finish, so index 5 is the start thumbnail and
        // index 6 the finish one.
        string[] names = { "Thumb1", "Thumb2", "Thumb3", "Thumb4", "Thumb5", "ThumbStart", "ThumbFinish" };
        var prefabs = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            var img = Ui.Image(names[i], null, 64, 64, true, "thumb");
            var ci = img.gameObject.AddComponent<CellImage>();
            ci.Sprites = ImageSprites("gold");
            ci.SpritesSilver = ImageSprites("silver");
            ci.SpritesBronze = ImageSprites("bronze");
            prefabs[i] = img.gameObject;
        }
        return prefabs;
    }
}
