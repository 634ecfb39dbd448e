/*
 * Builds a whole playable scene in code: settings assets, prefab templates, manager objects, the
 * level, the menus and the in-game overlays, each wired to the others through public fields or
 * through the reflection helper Set for non-public ones. Every top-level object comes from Root,
 * which creates it inactive and records it in the shared roots list, and Build activates them all
 * at the end in creation order. The helpers share three static fields: the roots list, the sprite
 * cache used by Art, and clickSounds, which Btn reads to decide whether a new button also plays
 * the menu click sound. Build reinitialises these at its start, so the helpers are meant to run
 * only inside a Build call, and the order of its steps decides which objects exist when later
 * steps reference them.
 */
using System.Collections.Generic;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the editor's scene and prefabs would hold it: the real
/// scripts of src/ with the values the Inspector would set. Map (top view): attackers spawn at
/// z = -20, the bomb lies at z = -16, the bombsite is at z = -10, the defenders spawn at z = 20,
/// training targets stand at x = 12. Layers: 8 ground, 9 interactable (bomb), 10 players,
/// 13 bombsite.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Layer numbers used both to assign objects (go.layer) and, shifted, as masks: 1 &lt;&lt;
    /// GroundLayer is 256, 1 &lt;&lt; BombLayer is 512, 1 &lt;&lt; BombsiteLayer is 8192.
    /// </summary>
    public const int GroundLayer = 8, BombLayer = 9, PlayerLayer = 10, BombsiteLayer = 13;

    /// <summary>
    /// Every top-level object created by Root, kept so Build can activate them together once the
    /// whole hierarchy exists.
    /// </summary>
    private static List<GameObject> roots;
    /// <summary>
    /// Cache for Art: one Sprite per name, so repeated names yield the same instance within a
    /// Build.
    /// </summary>
    private static Dictionary<string, Sprite> sprites;
    /// <summary>
    /// Non-null only while the main menus are being built; Btn adds the click-sound listener
    /// exactly when this is set.
    /// </summary>
    private static ButtonBehavior clickSounds;

    /// <summary>
    /// Resets the host, builds the whole scene and runs its first frame (Awake and Start), after
    /// which Unity would first show it. Random is seeded, so a session plays the same each time.
    /// </summary>
    public static void Build()
    {
        // Runs before anything else so no objects from an earlier Build remain.
        Host.Reset();
        // UnityEngine.Random, seeded with a fixed value before any object is created.
        Random.InitState(1);
        roots = new List<GameObject>();
        sprites = new Dictionary<string, Sprite>();
        // Clears any reference from an earlier Build; with it null, the prefab buttons made before
        // the menus get no click sound.
        clickSounds = null;

        // Assets.
        GameSettings gameSettings = ScriptableObject.CreateInstance<GameSettings>();
        gameSettings.name = "GameSettings";
        MasterManager masterManager = ScriptableObject.CreateInstance<MasterManager>();
        masterManager.name = "MasterManager";
        // Set is needed because MasterManager's gameSettings field is not set through a public
        // member here.
        Set(masterManager, "gameSettings", gameSettings);
        AudioMixer mixer = ScriptableObject.CreateInstance<AudioMixer>();
        mixer.name = "MainMixer";

        // Prefabs (Resources).
        GameObject area = AoeAreaPrefab();
        GameObject sphere = AoeSpherePrefab(area);
        GameObject enemy = EnemyPrefab();
        GameObject roomRow = RoomRowPrefab();
        GameObject playerRow = PlayerRowPrefab();
        GameObject scoreRow = ScoreRowPrefab();
        GameObject player = PlayerPrefab(scoreRow);

        // The managers first: the menus' buttons call them. Roots stay inactive until the end, so
        // every Awake sees a finished scene.
        GameObject managers = Root("Managers", false);
        // The managers are created before the menus because the menus' buttons take these
        // instances' methods as listeners.
        GameController gameController = Add<GameController>(managers, "GameController");
        // A blank 32x32 texture assigned as the controller's cursor.
        gameController.cursor = new Texture2D(32, 32);
        gameController.cursor.name = "Cursor";
        Set(Add<SingletonReferences>(managers, "SingletonReferences"), "masterManager", masterManager);
        NetworkManager network = Add<NetworkManager>(managers, "NetworkManager");
        MainMenuManager mainMenuManager = Add<MainMenuManager>(managers, "MainMenuManager");
        VoiceManager voices = Add<VoiceManager>(managers, "VoiceManager");
        // Each voice clip gets its own AudioSource on a child of the VoiceManager object.
        voices.usernameVoice = Sound(voices.gameObject, "UsernameVoice");
        voices.connectedToLobbyVoice = Sound(voices.gameObject, "ConnectedToLobbyVoice");
        voices.defenderStartVoice = Sound(voices.gameObject, "DefenderStartVoice");
        voices.attackerStartVoice = Sound(voices.gameObject, "AttackerStartVoice");
        SettingsManager settings = Add<SettingsManager>(managers, "SettingsManager");
        SoundController sound = Add<SoundController>(managers, "SoundController");
        sound.audioMixer = mixer;
        IngameSettings ingameSettings = Add<IngameSettings>(managers, "IngameSettings");
        ingameSettings.openCloseMenu = KeyCode.Escape;
        GameInfo gameInfo = Add<GameInfo>(managers, "GameInfo");
        LowFrameRate lowFrameRate = Add<LowFrameRate>(managers, "LowFrameRate");
        // Both targetFrameRate and slowWhat are set together; 50 is the target value passed to the
        // script.
        lowFrameRate.slowWhat = LowFrameRate.SlowWhat.Both;
        lowFrameRate.targetFrameRate = 50;
        Add<DeathCameraNameList>(managers, "DeathCameraNameList");
        Add<CustomPropertiesManager>(managers, "CustomPropertiesManager");
        WeaponHolder weaponHolder = Add<WeaponHolder>(managers, "WeaponHolder");
        // Fills the holder with its ability and weapon assets; the AOE ability needs the sphere
        // prefab built above.
        FillWeaponHolder(weaponHolder, sphere);
        RoundManager roundManager = Add<RoundManager>(managers, "RoundManager");
        // Distinct fixed view IDs 1, 2 and 3 go to the scene objects that carry a PhotonView; a
        // duplicate ID here would make two views share one identity.
        View(roundManager.gameObject, 1);
        SpawnPlayer spawnPlayer = Add<SpawnPlayer>(managers, "SpawnPlayer");
        View(spawnPlayer.gameObject, 2);
        GameObject rooms = Obj("Rooms", managers);
        RoomsCanvases roomsCanvases = rooms.AddComponent<RoomsCanvases>();
        PlayerListingsMenu playerListings = rooms.AddComponent<PlayerListingsMenu>();
        View(rooms, 3);

        // The world.
        GameObject mainCamera = Root("Main Camera", false);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.transform.position = new Vector3(0, 15, -40);
        mainCamera.transform.rotation = Quaternion.Euler(20, 0, 0);
        // NetworkManager receives the Camera component, not the GameObject.
        network.mainCamera = mainCamera.GetComponent<Camera>();
        GameObject soundtrack = Root("Soundtrack", false);
        soundtrack.tag = "MainMenuSoundtrack";
        soundtrack.AddComponent<AudioSource>();
        GameObject level = Root("Level", false);
        // A 100 x 1 x 100 box centred at y = -0.5, so its top surface lies at y = 0 and spans x
        // and z from -50 to 50.
        Box(Obj("Ground", level, 0, -0.5f, 0), GroundLayer, new Vector3(100, 1, 100), false);
        // A 6 x 0.1 x 6 slab centred at y = -0.05: top at y = 0, covering x -3..3 and z -13..-7,
        // on the layer the player's Bomb mask looks for.
        Box(Obj("Bombsite", level, 0, -0.05f, -10), BombsiteLayer, new Vector3(6, 0.1f, 6), false);
        // A unit trigger cube centred at y = 0.5, so it rests on the ground; it is on the layer
        // BombDefuse's interactable mask matches, and Box returns the object so the tag can be set
        // on it.
        GameObject bomb = Box(Obj("Bomb", level, 0, 0.5f, -16), BombLayer, Vector3.one, true);
        bomb.tag = "Bomb";
        spawnPlayer.spawnpointDefender = Obj("SpawnDefender", level, 0, 0, 20);
        spawnPlayer.spawnpointAttacker = Obj("SpawnAttacker", level, 0, 0, -20);
        // Both look-at points sit at the map centre, one unit above the ground.
        Obj("LookAtPointAttacker", level, 0, 1, 0).tag = "LookAtPointAttacker";
        Obj("LookAtPointDefender", level, 0, 1, 0).tag = "LookAtPointDefender";
        EnemySpawn targets = Add<EnemySpawn>(level, "TrainingTargets");
        // The parent moves first; the spawn points below are placed by local position, so they
        // follow it.
        targets.transform.position = new Vector3(12, 0, 0);
        targets.spawns = Obj("TargetSpawns", targets.gameObject);
        // Four spawn points at local z = -4, 0, 4 and 8 (i * 4 - 4), which with the parent at x =
        // 12 gives world points (12, 0, -4) through (12, 0, 8).
        for (int i = 0; i < 4; i++)
        {
            Obj("TargetSpawn" + (i + 1), targets.spawns, 0, 0, i * 4 - 4);
        }
        targets.prefab = enemy;
        // Three enemies for four spawn points.
        targets.numberOfEnemys = 3;

        // The menus.
        GameObject menus = Root("Menus", true);
        menus.AddComponent<Canvas>();
        // From here until clickSounds is cleared again, every button made by Btn also plays this
        // component's click sound.
        clickSounds = menus.AddComponent<ButtonBehavior>();
        clickSounds.hoverSound = Sound(menus, "HoverSound");
        clickSounds.clickSound = Sound(menus, "ClickSound");
        clickSounds.inputClick = Sound(menus, "InputClickSound");

        GameObject mainMenu = Obj("MainMenu", menus);
        Label(mainMenu, "Title", "Main Menu");
        // Each main menu button calls a MainMenuManager method, and Btn appends the click sound
        // after it.
        Btn(mainMenu, "Singleplayer", "Singleplayer", mainMenuManager.SingleplayerStartButtonClick);
        Btn(mainMenu, "Multiplayer", "Multiplayer", mainMenuManager.MultiplayerStartButtonClick);
        Btn(mainMenu, "Settings", "Settings", mainMenuManager.SettingsButtonClick);
        Btn(mainMenu, "Exit", "Exit", mainMenuManager.ExitButtonClick);

        GameObject singleplayerMenu = Obj("SingleplayerMenu", menus, false);
        Label(singleplayerMenu, "SingleplayerTitle", "Training: the targets stand by the training ground");
        // Two listeners run in the order given: hide this menu, then show the main menu.
        Btn(singleplayerMenu, "SingleplayerBack", "Back", () => singleplayerMenu.SetActive(false), () => mainMenu.SetActive(true));

        GameObject settingsMenu = Obj("SettingsMenu", menus, false);
        Label(settingsMenu, "SettingsTitle", "Settings");
        settings.fullscreenToggle = Check(settingsMenu, "Fullscreen");
        settings.invertMouseToggle = Check(settingsMenu, "InvertMouse");
        // Chained assignment hands the same Slider to both SettingsManager and SoundController;
        // range -80 to 0, starting at 0.
        settings.totalVolumeSlider = sound.masterVolumeSlider = Bar(settingsMenu, "MasterVolume", -80, 0, 0).progressBar;
        settings.musicVolumeSlider = sound.musicVolumeSlider = Bar(settingsMenu, "MusicVolume", -80, 0, 0).progressBar;
        settings.gameVolumeSlider = sound.sfxVolumeSlider = Bar(settingsMenu, "SfxVolume", -80, 0, 0).progressBar;
        // The slider value passed in is discarded; each change calls the parameterless setter for
        // that channel.
        sound.masterVolumeSlider.onValueChanged.AddListener(v => sound.setMasterVolume());
        sound.musicVolumeSlider.onValueChanged.AddListener(v => sound.setMusicVolume());
        sound.sfxVolumeSlider.onValueChanged.AddListener(v => sound.setSFXVolume());
        // Sensitivity slider from 1 to 500, starting at 100.
        settings.mouseSensitivitySlider = Bar(settingsMenu, "MouseSensitivity", 1, 500, 100).progressBar;
        // A bare Dropdown with no options added here.
        settings.resolutionDropdown = Ui("Resolution", settingsMenu).AddComponent<Dropdown>();
        settings.settingsMenu = settingsMenu;
        settings.mainMenu = mainMenu;
        Btn(settingsMenu, "SettingsBack", "Back", settings.BackButtonClick);

        GameObject multiplayerMenu = Obj("MultiplayerMenu", menus, false);
        Btn(multiplayerMenu, "MultiplayerBack", "Back", mainMenuManager.BackButtonclick);

        // Created active, so it is the visible part of the multiplayer menu once that menu is
        // shown; the lobby, room, ability and weapon screens below start inactive.
        GameObject usernameScreen = Obj("UsernameScreen", multiplayerMenu);
        CreateUsername createUsername = usernameScreen.AddComponent<CreateUsername>();
        Label(usernameScreen, "UsernamePrompt", "Choose your username");
        createUsername.textUsername = Label(usernameScreen, "Username", "");
        // A Button on the username label so clicking the input area plays the input-click sound.
        createUsername.textUsername.gameObject.AddComponent<Button>().onClick.AddListener(clickSounds.OnInputClick);
        // The placeholder is a child of the username label, not a sibling.
        createUsername.placeholder = Label(createUsername.textUsername.gameObject, "Placeholder", "Enter a username...");
        createUsername.errorSound = Sound(usernameScreen, "ErrorSound");
        Btn(usernameScreen, "Submit", "Submit", createUsername.OnClick_Submit);

        GameObject createOrJoin = Obj("CreateOrJoinRoom", multiplayerMenu, false);
        CreateOrJoinRoomCanvas createOrJoinCanvas = createOrJoin.AddComponent<CreateOrJoinRoomCanvas>();
        CreateRoomMenu createRoomMenu = createOrJoin.AddComponent<CreateRoomMenu>();
        RoomListingMenu roomListingMenu = createOrJoin.AddComponent<RoomListingMenu>();
        createOrJoinCanvas.createRoomMenu = createRoomMenu;
        createOrJoinCanvas.roomListingMenu = roomListingMenu;
        // Links the username screen to the lobby canvas it hands over to after submitting.
        createUsername.createOrJoinRoomCanvas = createOrJoinCanvas;
        createUsername.welcomeHeading = Label(createOrJoin, "WelcomeHeading", "");
        createRoomMenu.roomName = Label(createOrJoin, "RoomName", "");
        Label(createRoomMenu.roomName.gameObject, "RoomNamePlaceholder", "Room name...");
        // Fixes the room size the create button's caption states.
        createRoomMenu.playerAmount = CreateRoomMenu.playerAmountEnum.Spieler_2;
        createRoomMenu.createRoomButton = Btn(createOrJoin, "Create", "Create room (2 players)", createRoomMenu.OnClick_CreateRoom);
        Label(createOrJoin, "RoomListTitle", "Open rooms:");
        roomListingMenu.content = Obj("RoomList", createOrJoin).transform;
        // The listing menu gets the RoomListing component of the row prefab, not the GameObject.
        roomListingMenu.roomListing = roomRow.GetComponent<RoomListing>();

        GameObject currentRoom = Obj("CurrentRoom", multiplayerMenu, false);
        CurrentRoomCanvas currentRoomCanvas = currentRoom.AddComponent<CurrentRoomCanvas>();
        LeaveRoomMenu leaveRoomMenu = currentRoom.AddComponent<LeaveRoomMenu>();
        currentRoomCanvas.playerListingsMenu = playerListings;
        currentRoomCanvas.leaveRoomMenu = leaveRoomMenu;
        Text roomNameHeading = Label(currentRoom, "RoomNameHeading", "");
        // The player-count label is given the room-name heading as its roomNameHolder.
        Label(currentRoom, "PlayerCount", "").gameObject.AddComponent<UpdatePlayerCount>().roomNameHolder = roomNameHeading;
        playerListings.content = Obj("PlayerRows", currentRoom).transform;
        playerListings.prefab = playerRow;
        playerListings.startButton = Btn(currentRoom, "StartMatch", "Start", playerListings.OnClick_StartGame).gameObject;
        // Hidden when the room screen first shows.
        playerListings.startButton.SetActive(false);
        playerListings.info = Label(currentRoom, "StartInfo", "");
        Btn(currentRoom, "LeaveRoom", "Leave room", leaveRoomMenu.OnClick_LeaveRoom);
        roomsCanvases.createOrJoinRoomCanvas = createOrJoinCanvas;
        roomsCanvases.currentRoomCanvas = currentRoomCanvas;
        // PlayerListingsMenu also holds both room screens as GameObjects, alongside the canvases
        // assigned to RoomsCanvases.
        playerListings.createOrJoinRoomMenu = createOrJoin;
        playerListings.currentRoomCanvasMenu = currentRoom;

        GameObject abilityMenu = Obj("AbilityMenu", multiplayerMenu, false);
        SelectChar selectChar = abilityMenu.AddComponent<SelectChar>();
        playerListings.abilityMenu = abilityMenu;
        playerListings.abilityMenuSubheading = Label(abilityMenu, "AbilityHeading", "Choose your class");
        selectChar.teaminfo = Label(abilityMenu, "TeamInfo", "");
        selectChar.imageHolder = Picture(abilityMenu, "TeamImage", null);
        // Two emblems: index 0 attacker, index 1 defender.
        selectChar.teamimage = Art("AttackerEmblem", "DefenderEmblem");
        string[] classes = { "Supporter", "Hunter", "Tank" };
        selectChar.characterContainer = new Image[3];
        selectChar.characterInactive = new Sprite[3];
        selectChar.characterActive = new Sprite[3];
        for (int i = 0; i < 3; i++)
        {
            // No listeners passed to Btn; the one below needs the button object, which exists only
            // after Btn returns.
            GameObject classButton = Btn(abilityMenu, "Class " + classes[i], classes[i]).gameObject;
            // classButton is declared inside the loop body, so each lambda captures its own button
            // rather than the last one.
            classButton.GetComponent<Button>().onClick.AddListener(() => selectChar.OnClickButton(classButton));
            selectChar.characterContainer[i] = classButton.GetComponent<Image>();
            // Art returns an array; [0] takes the single sprite for this name.
            selectChar.characterInactive[i] = Art(classes[i] + "Portrait")[0];
            selectChar.characterActive[i] = Art(classes[i] + "PortraitSelected")[0];
            // Every class button starts on its inactive portrait.
            selectChar.characterContainer[i].sprite = selectChar.characterInactive[i];
        }
        Btn(abilityMenu, "AbilityStart", "Start", selectChar.OnClickStartButton);

        GameObject weaponMenu = Obj("WeaponMenu", multiplayerMenu, false);
        SelectWeapon selectWeapon = weaponMenu.AddComponent<SelectWeapon>();
        selectChar.chooseWeaponCanvas = weaponMenu;
        selectWeapon.chooseMenuCanvas = abilityMenu;
        // Six icons; the last two names are equal, so through Art's cache both entries are the
        // same Sprite instance.
        selectWeapon.weaponImages = Art("HealgunIcon", "ShieldspearIcon", "GunbladeIcon", "LightspeedBowIcon", "HammerIcon", "HammerIcon");
        // Avatars ordered defenders first, then attackers, in the class order Supporter, Hunter,
        // Tank.
        selectWeapon.avatars = Art("DefenderSupporter", "DefenderHunter", "DefenderTank", "AttackerSupporter", "AttackerHunter", "AttackerTank");
        selectWeapon.avatarHolder = Picture(weaponMenu, "Avatar", null);
        selectWeapon.weaponHolder = new Image[2];
        selectWeapon.nameHolder = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            // Declared before the Btn call so the lambda can capture it; the lambda reads the
            // variable at click time, after the label below is assigned.
            Text weaponName = null;
            // A null caption makes Btn skip its caption Text, so the weapon name comes from the
            // child label made next.
            Button choice = Btn(weaponMenu, "Weapon" + (i + 1), null, () => selectWeapon.OnClickWeapon(weaponName));
            weaponName = Label(choice.gameObject, "Weapon" + (i + 1) + "Name", "");
            // Clicking the name label itself reports the same label as clicking the button.
            weaponName.gameObject.AddComponent<Button>().onClick.AddListener(() => selectWeapon.OnClickWeapon(weaponName));
            selectWeapon.weaponHolder[i] = choice.GetComponent<Image>();
            selectWeapon.nameHolder[i] = weaponName;
        }
        Btn(weaponMenu, "WeaponBack", "Back", selectWeapon.OnClickBackButton);
        Btn(weaponMenu, "WeaponStart", "Start", selectWeapon.OnClickStartButton);

        GameObject loadingScreen = Obj("LoadingScreen", menus);
        // The loading screen object stays active while its Canvas is disabled, so it is hidden
        // until the Canvas is enabled.
        loadingScreen.AddComponent<Canvas>().enabled = false;
        Label(loadingScreen, "LoadingText", "Loading...");
        loadingScreen.AddComponent<RotateLoadingIcon>().loadingIcon = Picture(loadingScreen, "LoadingIcon", "LoadingIcon").gameObject;
        // MainMenuManager and NetworkManager share this one Canvas.
        mainMenuManager.loadingScreen = network.loadingScreen = loadingScreen.GetComponent<Canvas>();
        mainMenuManager.loadingSound = Sound(loadingScreen, "LoadingSound");
        createUsername.loadingScreen = loadingScreen;

        GameObject infoWindow = Obj("InfoWindow", menus, false);
        network.infoWindow = infoWindow;
        network.errorText = Label(infoWindow, "ErrorText", "");
        network.errorDescription = Label(infoWindow, "ErrorDescription", "");
        // The close button also gets the menu click sound, since clickSounds is still set.
        network.closeButton = Btn(infoWindow, "Close", "Close", network.OnClick_CloseInfoWindow);
        network.error1Text = "Alone in the room";
        network.error1Descripton = "Every other player has left the match. You are back in the lobby.";
        network.error2Text = "No connection";
        network.error2Descripton = "The server cannot be reached. Check your internet connection and try again.";
        network.error3Text = "Connection timed out";
        network.error3Descripton = "The server stopped answering. You are back in the main menu.";
        // Read from the GameSettings asset created at the start of Build.
        network.gameVersion = gameSettings.GameVersion;
        network.lobbyMenu = createOrJoin;
        network.prefab = player;
        network.mainMenu = mainMenu;
        // The game-info label sits directly on the Menus root.
        gameInfo.infoText = Label(menus, "GameInfoText", "");
        gameInfo.networkManager = network;

        mainMenuManager.singleplayerMenu = singleplayerMenu;
        mainMenuManager.mainMenu = mainMenu;
        mainMenuManager.multiplayerMenu = multiplayerMenu;
        mainMenuManager.settingsMenu = settingsMenu;
        mainMenuManager.networkManager = network;
        // Cleared so the overlay and test buttons made from here on play no menu click sound.
        clickSounds = null;

        // The in-game overlay: round and bomb timers, the respawn countdown, the pause menu.
        GameObject hud = Root("RoundOverlay", true);
        hud.AddComponent<Canvas>();
        roundManager.countdownImage = Picture(hud, "RoundTimerImage", "TimerFrame").gameObject;
        // The round timer frame starts hidden; its text is a child, so it hides with it.
        roundManager.countdownImage.SetActive(false);
        roundManager.countdownText = Label(roundManager.countdownImage, "RoundTimer", "");
        roundManager.bombCountdownText = Label(hud, "BombTimer", "");
        // Round count, round countdown length and bomb countdown length for RoundManager, in the
        // units that script uses.
        roundManager.rounds = 2;
        roundManager.countdownLenght = 2;
        roundManager.bombCountdownLenght = 1;
        roundManager.gameController = gameController;
        spawnPlayer.countdownText = Label(hud, "SpawnCountdown", "");
        spawnPlayer.countdownText.gameObject.SetActive(false);
        spawnPlayer.prefab = player;
        // Spawns are placed one unit above the spawn point; countdownLength sets the respawn
        // countdown.
        spawnPlayer.ySpawnOffset = 1;
        spawnPlayer.countdownLength = 3;
        spawnPlayer.roundManager = roundManager;
        // The pause menu is a child of the overlay, and IngameSettings holds it to toggle with the
        // Escape key set above.
        ingameSettings.ingameSettingsMenu = Obj("IngameMenu", hud);
        Label(ingameSettings.ingameSettingsMenu, "Paused", "Paused - Escape resumes");

        GameObject deathScreen = Root("DeathScreen", true);
        deathScreen.tag = "DeathScreenMenu";
        // The death screen's Canvas is kept in RoundManager and starts disabled, so it is hidden
        // while its object is active.
        roundManager.deathScreen = deathScreen.AddComponent<Canvas>();
        roundManager.deathScreen.enabled = false;
        // Tagged so the nickname label can be found by tag.
        Label(deathScreen, "DeathNickname", "").gameObject.tag = "DeathScreenMenuNickname";
        Label(deathScreen, "DeathHint", "You are dead - A / D switch the camera");

        // The HUD test objects are built after clickSounds is cleared.
        BuildHudTest();

        // Activation runs in creation order, Managers first, so each object's Awake runs when
        // everything it references already exists.
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
        // Played only after activation; an AudioSource on an inactive object does not play.
        soundtrack.GetComponent<AudioSource>().Play();
        Host.Frame();
    }

    private static void FillWeaponHolder(WeaponHolder holder, GameObject sphere)
    {
        // Three abilities, each for one class, with cooldowns 6, 4 and 8.
        HealAbility heal = Ability<HealAbility>("Heal", "Supporter", 6);
        DmgAbiltiy damage = Ability<DmgAbiltiy>("Strike", "Hunter", 4);
        AoeAbilty aoe = Ability<AoeAbilty>("Quake", "Tank", 8);
        aoe.sphere = sphere;
        // These AOE settings are written with Set because they are not set through public members
        // here.
        Set(aoe, "damageTickRate", 1f);
        Set(aoe, "damage", 10f);
        Set(aoe, "activeTime", 5f);
        Set(aoe, "slow", true);
        // List order is heal, damage, aoe.
        holder.Abilitys = new List<Ability> { heal, damage, aoe };

        // Two melee weapons: the spear with 20 damage, a weapon speed and a 0.5 attack duration;
        // the hammer with 35 damage and a 0.8 attack duration.
        MeeleWeapon spear = Weapon<MeeleWeapon>("Shieldspear", 20);
        spear.weaponSpeed = 1f;
        spear.attackDuration = 0.5f;
        MeeleWeapon hammer = Weapon<MeeleWeapon>("Hammer", 35);
        hammer.attackDuration = 0.8f;
        // Healgun: 10 damage, 30 ammo, fire rate 10, automatic, and it heals.
        RangedWeapon healgun = Ranged("Healgun", 10, 30, 10, RangedWeapon.Firemode.Automatic);
        healgun.heals = true;
        // Gunblade: semi-automatic shotgun firing 6 bullets per shot, 6 ammo, with upward recoil.
        RangedWeapon gunblade = Ranged("Gunblade", 8, 6, 2, RangedWeapon.Firemode.Semi);
        Set(gunblade, "shotgun", true);
        Set(gunblade, "numberOfBullets", 6);
        Set(gunblade, "upRecoil", 1f);
        // Bow: 40 damage, 5 ammo, aimable with a zoom factor of 2.
        RangedWeapon bow = Ranged("Lightspeed Bow", 40, 5, 1, RangedWeapon.Firemode.Semi);
        bow.aimAble = true;
        Set(bow, "zoom", 2f);
        // Pistol: burst fire of 3 shots within burstTime 0.3, with up and side recoil and a 0.5
        // reset time.
        RangedWeapon pistol = Ranged("Pistol", 12, 12, 10, RangedWeapon.Firemode.Burst);
        pistol.burstShots = 3;
        pistol.burstTime = 0.3f;
        Set(pistol, "upRecoil", 1f);
        Set(pistol, "sideRecoil", 0.5f);
        Set(pistol, "resetTime", 0.5f);
        // Weapon list order is spear, hammer, healgun, gunblade, bow, pistol.
        holder.weapons = new List<Weapon> { spear, hammer, healgun, gunblade, bow, pistol };
    }

    /// <summary>
    /// Creates a ScriptableObject of the given ability type and fills its shared fields.
    /// </summary>
    private static T Ability<T>(string name, string classUsing, float cooldown) where T : Ability
    {
        T ability = ScriptableObject.CreateInstance<T>();
        ability.name = name;
        // UnityEngine.Object.name is a property, not a field, so Set succeeds only if the Ability
        // hierarchy declares a field called name; otherwise it throws.
        Set(ability, "name", name);
        // A generated description such as "Tank ability" for the AOE ability.
        Set(ability, "description", classUsing + " ability");
        ability.classUsing = classUsing;
        ability.cooldown = cooldown;
        return ability;
    }

    private static T Weapon<T>(string name, float damage) where T : Weapon
    {
        // Weapons are ScriptableObject instances, created without an asset file.
        T weapon = ScriptableObject.CreateInstance<T>();
        ((Object)weapon).name = name;
        weapon.name = name;
        weapon.damage = damage;
        return weapon;
    }

    private static RangedWeapon Ranged(string name, float damage, int ammo, float fireRate, RangedWeapon.Firemode mode)
    {
        RangedWeapon weapon = Weapon<RangedWeapon>(name, damage);
        weapon.ammo = ammo;
        weapon.fireRate = fireRate;
        weapon.firemode = mode;
        // Every ranged weapon made here gets the same reload speed.
        weapon.reloadSpeed = 2f;
        return weapon;
    }

    // The player: child 0 the body, child 1 the camera (child 0 of which is the ability emitter).
    private static GameObject PlayerPrefab(GameObject scoreRow)
    {
        GameObject player = new GameObject("Player");
        // Inactive from the start, so no component on the template runs Awake; SetActive comes
        // before every AddComponent for that reason.
        player.SetActive(false);
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.AddComponent<PhotonView>();
        CharacterController controller = player.AddComponent<CharacterController>();
        controller.height = 2;
        controller.radius = 0.5f;
        // The body and camera must be created first and in this order so they become child 0 and
        // child 1; inserting a child above them would shift those indices.
        GameObject body = Obj("Body", player);
        GameObject eyes = Obj("PlayerCamera", player, 0, 0.6f, 0);
        eyes.tag = "PlayerCamera";
        Camera camera = eyes.AddComponent<Camera>();
        eyes.AddComponent<ParticleSystem>();
        eyes.AddComponent<BulletHit>();
        GameObject emitter = Obj("AbilityEmitter", eyes, 0, 0, 0.5f);
        emitter.AddComponent<ParticleSystem>();
        emitter.AddComponent<AbilityCollision>();
        // The ability emitter starts hidden.
        emitter.SetActive(false);
        // The weapons holder hangs off the camera, offset right, down and forward, so it follows
        // the view.
        GameObject weapons = Obj("Weapons", eyes, 0.3f, -0.3f, 0.5f);
        WeaponSlot primary = Add<WeaponSlot>(weapons, "PrimarySlot");
        WeaponSlot secondary = Add<WeaponSlot>(weapons, "SecondarySlot");
        primary.gameObject.AddComponent<PhotonView>();
        secondary.gameObject.AddComponent<PhotonView>();
        primary.primary = true;
        secondary.primary = false;
        // Each slot references the other as weapon_2.
        primary.weapon_2 = secondary;
        secondary.weapon_2 = primary;
        primary.fpsCamera = secondary.fpsCamera = eyes;
        // Only the primary slot starts active.
        secondary.gameObject.SetActive(false);
        GameObject groundCheck = Obj("GroundCheck", player, 0, -1, 0);
        // A 1 x 2 x 1 trigger box one unit in front of the player, on layer 0; its collider starts
        // disabled and MeeleDetect gets a reference to it.
        GameObject meele = Box(Obj("MeeleDetect", player, 0, 0, 1), 0, new Vector3(1, 2, 1), true);
        meele.GetComponent<BoxCollider>().enabled = false;
        meele.AddComponent<MeeleDetect>().boxCollider = meele.GetComponent<BoxCollider>();
        GameObject front = Obj("FrontIndicator", player, 0, 0, 0.6f);

        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.controller = controller;
        movement.groundCheck = groundCheck.transform;
        movement.groundDistance = 0.4f;
        // A single mask for the ground layer: 1 << 8 = 256.
        movement.walkable = new LayerMask[] { 1 << GroundLayer };
        movement.playerBody = body;
        movement.Weapons = weapons;
        CameraControle cameraControle = player.AddComponent<CameraControle>();
        // CameraControle's body, camera and transform fields are filled with Set because they are
        // not set through public members here.
        Set(cameraControle, "playerBody", player.transform);
        Set(cameraControle, "playerCamera", camera);
        Set(cameraControle, "cameraTransform", eyes.transform);
        cameraControle.fieldOfView = 60;
        Bomb bomb = player.AddComponent<Bomb>();
        // 1 << 13 = 8192, the bombsite layer mask.
        bomb.bombsiteMask = 1 << BombsiteLayer;
        bomb.holder = movement;
        // Bomb is given the primary weapon slot's object.
        bomb.weapons = primary.gameObject;
        BombDefuse defuse = player.AddComponent<BombDefuse>();
        // Bomb mask 1 << 9 = 512, searched within 3 units.
        defuse.interactableMask = 1 << BombLayer;
        defuse.interactionRange = 3;
        PlayerDeath death = player.AddComponent<PlayerDeath>();
        death.prefabBody = body;
        death.prefabCamera = eyes;
        death.frontIdenticator = front;
        player.AddComponent<AbilityCast>();

        // Ui adds the RectTransform itself because the player has none for Obj to detect.
        GameObject hud = Ui("HUD", player);
        hud.SetActive(false);
        hud.AddComponent<Canvas>();
        // The HUD starts inactive, and activateUI holds the reference to it.
        player.AddComponent<activateUI>().ui = hud;
        PlayerUI ui = hud.AddComponent<PlayerUI>();
        Set(ui, "playerNameText", Label(hud, "PlayerName", ""));
        // Health bar 0..50, full at 50.
        Set(ui, "healthPointsBar", Bar(hud, "HealthBar", 0, 50, 50));
        Set(ui, "healthPointsText", Label(hud, "HealthText", ""));
        Set(ui, "magazinMunitionText", Label(hud, "MagazineAmmo", ""));
        Set(ui, "gesamtMunitionText", Label(hud, "TotalAmmo", ""));
        Set(ui, "gameTimeText", Label(hud, "GameTime", ""));
        Scoreboard scoreboard = Add<Scoreboard>(hud, "Scoreboard");
        // The scoreboard panel starts inactive and holds the two team columns, defenders first.
        scoreboard.ScoreboardItself = Obj("ScoreboardPanel", scoreboard.gameObject, false);
        scoreboard.team1 = Obj("Defenders", scoreboard.ScoreboardItself).transform;
        scoreboard.team2 = Obj("Attackers", scoreboard.ScoreboardItself).transform;
        scoreboard.scorebordPlayer = scoreRow;
        ui.Scoreboard = scoreboard.gameObject;
        Host.MakePrefab(player);
        return player;
    }

    private static GameObject AoeAreaPrefab()
    {
        // A 6 x 2 x 6 trigger volume on layer 0, carrying EnvDmgScript.
        GameObject area = Box(new GameObject("AOEArea"), 0, new Vector3(6, 2, 6), true);
        area.SetActive(false);
        area.AddComponent<EnvDmgScript>();
        Host.MakePrefab(area);
        return area;
    }

    private static GameObject AoeSpherePrefab(GameObject area)
    {
        GameObject sphere = new GameObject("AOESphere");
        sphere.SetActive(false);
        sphere.AddComponent<Rigidbody>();
        sphere.AddComponent<SphereCollider>().radius = 0.3f;
        impactPlacer placer = sphere.AddComponent<impactPlacer>();
        // The sphere keeps a reference to the area prefab and a ground mask of 256.
        placer.plane = area;
        placer.groundLayer = 1 << GroundLayer;
        Host.MakePrefab(sphere);
        return sphere;
    }

    private static GameObject EnemyPrefab()
    {
        // A solid (non-trigger) 1 x 2 x 1 box with 50 max health.
        GameObject enemy = Box(new GameObject("Enemy"), 0, new Vector3(1, 2, 1), false);
        enemy.SetActive(false);
        enemy.transform.localPosition = new Vector3(0, 1, 0);
        enemy.AddComponent<Enemy>().maxHealth = 50;
        Host.MakePrefab(enemy);
        return enemy;
    }

    private static GameObject RoomRowPrefab()
    {
        // Built with no parent and before clickSounds is set, so the row gets no click sound; the
        // empty caption still adds the Text used as listing.text.
        Button row = Btn(null, "RoomListing", "");
        row.gameObject.SetActive(false);
        RoomListing listing = row.gameObject.AddComponent<RoomListing>();
        listing.text = row.GetComponent<Text>();
        // Clicking a row calls the listing's own handler.
        row.onClick.AddListener(listing.OnClick_Button);
        Host.MakePrefab(row.gameObject);
        return row.gameObject;
    }

    private static GameObject PlayerRowPrefab()
    {
        Text row = Label(null, "PlayerListing", "");
        row.gameObject.SetActive(false);
        // The row's own Text becomes the listing's text.
        row.gameObject.AddComponent<PlayerListing>().text = row;
        Host.MakePrefab(row.gameObject);
        return row.gameObject;
    }

    private static GameObject ScoreRowPrefab()
    {
        Text row = Label(null, "ScoreboardRow", "");
        row.gameObject.SetActive(false);
        ScoreboardPlayerListening listening = row.gameObject.AddComponent<ScoreboardPlayerListening>();
        listening.Name = row;
        // Picture and counters are children of the row's label.
        listening.PlayerPicture = Picture(row.gameObject, "Picture", "PlayerPicture");
        listening.Kills = Label(row.gameObject, "Kills", "");
        listening.Deaths = Label(row.gameObject, "Deaths", "");
        listening.Assists = Label(row.gameObject, "Assists", "");
        // SomeText refers to the same label as Assists, not a separate one.
        listening.SomeText = listening.Assists;
        Host.MakePrefab(row.gameObject);
        return row.gameObject;
    }

    // The HUD test scripts; they only react to their keys (K/L, I/O, N/M).
    private static void BuildHudTest()
    {
        // A UI root of its own, active together with the others at the end of Build.
        GameObject test = Root("HudTest", true);
        test.AddComponent<Canvas>();
        HealthTest health = Add<HealthTest>(test, "HealthTest");
        // Test bars run 0..100 starting full; the ability bar below runs 0..3.
        health.healthPointsBar = Bar(health.gameObject, "TestHealthBar", 0, 100, 100);
        health.healthPointsText = Label(health.gameObject, "TestHealthText", "");
        ShieldTest shield = Add<ShieldTest>(test, "ShieldTest");
        shield.shieldPointsBar = Bar(shield.gameObject, "TestShieldBar", 0, 100, 100);
        shield.shieldPointsText = Label(shield.gameObject, "TestShieldText", "");
        AbilitieTest ability = Add<AbilitieTest>(test, "AbilitieTest");
        ability.abilitieOneBar = Bar(ability.gameObject, "TestAbilityBar", 0, 3, 3);
        ShieldAndHealthScript both = Add<ShieldAndHealthScript>(test, "ShieldAndHealth");
        both.healthPointsBar = Bar(both.gameObject, "BothHealthBar", 0, 100, 100);
        both.healthPointsText = Label(both.gameObject, "BothHealthText", "");
        both.shieldPointsBar = Bar(both.gameObject, "BothShieldBar", 0, 100, 100);
        both.shieldPointsText = Label(both.gameObject, "BothShieldText", "");
        TimerTest timer = Add<TimerTest>(test, "TimerTest");
        timer.timerText = timer.gameObject.AddComponent<Text>();
        // The timer script starts from 1800.
        timer.timeRemaining = 1800;
        AmmoScript ammo = Add<AmmoScript>(test, "AmmoGrid");
        // Ten bullet images, each 10 by 20, as children of the grid; the loaded and total ammo
        // labels start at 10 and 30.
        ammo.cellSize = new Vector2(10, 20);
        for (int i = 0; i < 10; i++)
        {
            Picture(ammo.gameObject, "Round" + i, "Bullet");
        }
        ammo.loadedAmmoText = Label(test, "LoadedAmmo", "10");
        ammo.availableAmmoText = Label(test, "AvailableAmmo", "30");
        Images images = Add<Images>(test, "WeaponImages");
        // Same icon list as the weapon menu, except the last is a pistol icon.
        images.weaponImages = Art("HealgunIcon", "ShieldspearIcon", "GunbladeIcon", "LightspeedBowIcon", "HammerIcon", "PistolIcon");
        Picture(images.gameObject, "WeaponImage1", null);
        Picture(images.gameObject, "WeaponImage2", null);
        JennyEinstieg jenny = Add<JennyEinstieg>(test, "WeaponPreview");
        // The array is filled in place, element by element.
        jenny.images = new JennyEinstieg.WepaonImages[2];
        jenny.images[0].name = "Hammer";
        jenny.images[0].image = Art("HammerIcon")[0];
        jenny.images[1].name = "Pistol";
        jenny.images[1].image = Art("PistolIcon")[0];
        // World, not Ui: the preview uses a SpriteRenderer, so it needs no RectTransform.
        jenny.imageHolder = World("PreviewSprite", jenny.gameObject);
        jenny.imageHolder.AddComponent<SpriteRenderer>();
        // TickMover and its TextMesh child are world objects under the test canvas.
        TickMover tick = World("TickMover", test).AddComponent<TickMover>();
        World("TickText", tick.gameObject).AddComponent<TextMesh>();
    }

    // ----- helpers: one call makes an object with what it needs -----

    /// <summary>A top-level object, inactive until Build ends.</summary>
    private static GameObject Root(string name, bool ui)
    {
        // Created inactive so no component added during Build runs Awake before the scene is
        // complete.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (ui)
        {
            // UI roots get a RectTransform so that Obj turns their children into UI objects too.
            go.AddComponent<RectTransform>();
        }
        roots.Add(go);
        return go;
    }

    /// <summary>A child at a local position; under a UI object it is a UI object too.</summary>
    private static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        // World parents without resetting local values; the position is then set as local.
        GameObject go = World(name, parent);
        go.transform.localPosition = new Vector3(x, y, z);
        // A RectTransform is added only when the parent has one, so UI-ness propagates down; a
        // null parent yields a plain object.
        if (parent != null && parent.GetComponent<RectTransform>() != null)
        {
            go.AddComponent<RectTransform>();
        }
        return go;
    }

    /// <summary>
    /// A literal bool as third argument selects this overload, not the float one.
    /// </summary>
    private static GameObject Obj(string name, GameObject parent, bool active)
    {
        GameObject go = Obj(name, parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>A child that is not UI (it has a place in the world).</summary>
    private static GameObject World(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // false keeps the new object's local transform values under the new parent.
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    private static GameObject Ui(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        // Obj already added a RectTransform under UI parents; this covers null or world parents,
        // such as the prefab rows and the player's HUD.
        if (go.GetComponent<RectTransform>() == null)
        {
            go.AddComponent<RectTransform>();
        }
        return go;
    }

    private static T Add<T>(GameObject parent, string name) where T : Component
    {
        // Every component made this way sits on its own new child object, named as given.
        return Obj(name, parent).AddComponent<T>();
    }

    private static Text Label(GameObject parent, string name, string text)
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Image Picture(GameObject parent, string name, string sprite)
    {
        Image image = Ui(name, parent).AddComponent<Image>();
        // A null name leaves the image without a sprite; otherwise the sprite comes from Art's
        // cache.
        image.sprite = sprite == null ? null : Art(sprite)[0];
        return image;
    }

    /// <summary>A button with a caption; menu buttons also play the click sound.</summary>
    private static Button Btn(GameObject parent, string name, string caption, params UnityAction[] calls)
    {
        // Every button is an Image with the shared "Button" sprite plus a Button component.
        Button button = Picture(parent, name, "Button").gameObject.AddComponent<Button>();
        // Only a null caption skips the Text; an empty string still adds one.
        if (caption != null)
        {
            button.gameObject.AddComponent<Text>().text = caption;
        }
        // Listeners are added in argument order, and any click sound after them.
        foreach (UnityAction call in calls)
        {
            button.onClick.AddListener(call);
        }
        if (clickSounds != null)
        {
            button.onClick.AddListener(clickSounds.OnClickButton);
        }
        return button;
    }

    private static Toggle Check(GameObject parent, string name)
    {
        // The toggle sits on a label showing its own name.
        Toggle toggle = Label(parent, name, name).gameObject.AddComponent<Toggle>();
        return toggle;
    }

    /// <summary>A ProgressBar with its Slider (the settings use the Slider alone).</summary>
    private static ProgressBar Bar(GameObject parent, string name, float min, float max, float value)
    {
        GameObject go = Ui(name, parent);
        // Min and max are set before the value because Slider clamps value to its range; with the
        // default range of 0..1, setting 50 first would leave 1.
        Slider slider = go.AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        ProgressBar bar = go.AddComponent<ProgressBar>();
        bar.progressBar = slider;
        return bar;
    }

    private static AudioSource Sound(GameObject parent, string name)
    {
        // Each sound gets its own child object with one AudioSource.
        return Obj(name, parent).AddComponent<AudioSource>();
    }

    private static GameObject Box(GameObject go, int layer, Vector3 size, bool trigger)
    {
        // Returns the same object so callers can nest Obj and Box in one expression.
        go.layer = layer;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    private static void View(GameObject go, int id)
    {
        // Fixed IDs rather than allocated ones, set when the view is added.
        go.AddComponent<PhotonView>().ViewID = id;
    }

    /// <summary>Blank placeholder sprites, one per name.</summary>
    private static Sprite[] Art(params string[] names)
    {
        Sprite[] result = new Sprite[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // On a miss TryGetValue writes null into result[i], and the next line replaces it with
            // a new sprite that is also cached.
            if (!sprites.TryGetValue(names[i], out result[i]))
            {
                result[i] = sprites[names[i]] = new Sprite(names[i]);
            }
        }
        return result;
    }

    /// <summary>A serialized field the Inspector sets, private ones included.</summary>
    private static void Set(object target, string field, object value)
    {
        // DeclaredOnly makes each GetField look at one class at a time; walking up the base types
        // is how private fields declared on a base class are reached.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo info = t.GetField(field, flags);
            if (info != null)
            {
                // The first match, from the most derived type upward, is written; a value of the
                // wrong type makes SetValue throw.
                info.SetValue(target, value);
                return;
            }
        }
        // Reached when no type in the hierarchy declares the field, for example a misspelled name.
        throw new System.MissingFieldException(target.GetType().Name, field);
    }
}
