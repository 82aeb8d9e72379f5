/*
 * Extends Mirror's NetworkManager to link each connection to a Steam lobby member and to put a
 * faded loading canvas around every scene change. For a server scene change, or a Normal scene
 * change on a client, the canvas fades in over 0.2 seconds. The new scene is then loaded as a
 * single scene, and its activation is held until it is ready and at least two seconds have passed.
 * An additive map load marks the local player ready after activation. It then waits for the game
 * to start before fading the canvas out. An additive unload fades the canvas out once unloading
 * finishes.
 */
using DG.Tweening;
using Mirror;
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TwitchIntegration;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CustomNetworkManager : NetworkManager
{
    [SerializeField] private UnityEngine.Canvas loadingCanvas;
    [SerializeField] private string baseMap = "[MAP] Base court";

    /// <summary>
    /// Server-side map from each connection to the Steam ID chosen for it when it was added.
    /// OnServerDisconnect removes entries, and OnStopServer clears them.
    /// </summary>
    readonly Dictionary<NetworkConnectionToClient, CSteamID> conns = new Dictionary<NetworkConnectionToClient, CSteamID>();


    public override void OnServerAddPlayer(NetworkConnectionToClient conn)
    {
        base.OnServerAddPlayer(conn);

        if (!conns.Keys.Contains(conn))
        {
            // base.OnServerAddPlayer has already counted the new connection, so numPlayers - 1 is
            // its index among lobby members. For example, the third player gives numPlayers 3 and
            // member index 2.
            var steamId = SteamMatchmaking.GetLobbyMemberByIndex(SteamLobby.instance.connectedLobbyId, numPlayers - 1);
            conns.Add(conn, steamId);
            SteamLobby.instance.SetLobbyPlayerCount(numPlayers);
        }
    }

    public override void OnStopServer()
    {
        base.OnStopServer();
        conns.Clear();
    }


    public override void OnClientDisconnect()
    {
        base.OnClientDisconnect();

        // NetworkServer.active tells the lobby whether this process was also hosting.
        SteamLobby.instance.LeaveLobby(NetworkServer.active);
    }

    /// <summary>
    /// Removes the connection from conns, pushes the new count to the Steam lobby, drops the player
    /// from LobbyManager if it exists, and destroys that connection's player objects.
    /// </summary>
    public override void OnServerDisconnect(NetworkConnectionToClient conn)
    {
        conns.Remove(conn);

        SteamLobby.instance.SetLobbyPlayerCount(numPlayers);

        if (LobbyManager.instance != null)
            LobbyManager.instance.RemovePlayer(conn);

        NetworkServer.DestroyPlayerForConnection(conn);

    }

    public override void Update()
    {
        base.Update();
    }

    public override void ServerChangeScene(string newSceneName)
    {
        if (string.IsNullOrWhiteSpace(newSceneName))
        {
            Debug.LogError("ServerChangeScene empty scene name");
            return;
        }

        // Rejects a second request for the scene that is already loading.
        if (NetworkServer.isLoadingScene && newSceneName == networkSceneName)
        {
            Debug.LogError($"Scene change is already in progress for {newSceneName}");
            return;
        }

        // Throw error if called from client
        // Allow change from standalone (NetworkManager.isNetworkActive can be false)
        if (!NetworkServer.active && newSceneName != offlineScene)
        {
            Debug.LogError("ServerChangeScene can only be called on an active server.");
            return;
        }

        // All clients are marked not ready, so they must report ready again after the new scene
        // loads.
        NetworkServer.SetAllClientsNotReady();
        networkSceneName = newSceneName;

        // Let server prepare for scene change
        OnServerChangeScene(newSceneName);

        // set server flag to stop processing messages while changing scenes
        // it will be re-enabled in FinishLoadScene.
        NetworkServer.isLoadingScene = true;

        // Loading starts only after the 0.2-second fade-in completes. LoadSceneAsync then waits
        // another 0.5 seconds.
        loadingCanvas.enabled = true;
        loadingCanvas.GetComponent<CanvasGroup>().DOFade(1, 0.2f).OnComplete(() =>
        {
            StartCoroutine(LoadSceneAsync(newSceneName));
        });

        // Start positions are reset so that the new scene's spawn points replace those of the old
        // scene.
        startPositionIndex = 0;
        startPositions.Clear();
    }

    IEnumerator LoadSceneAsync(string sceneReference)
    {
        yield return new WaitForSeconds(0.5f);
        loadingSceneAsync = SceneManager.LoadSceneAsync(sceneReference);
        // While activation is disallowed, Unity holds progress at 0.9, which is the value the loop
        // below checks for.
        loadingSceneAsync.allowSceneActivation = false;

        AudioManager.instance.StopMusic();

        // The scene activates when loading reaches 0.9 and two seconds have passed since this
        // point. A load ready after 0.8 seconds waits about 1.2 seconds more, and a slower load
        // activates as soon as it reaches 0.9.
        var remainingDelay = 2f;

        while (!loadingSceneAsync.isDone)
        {
            remainingDelay -= Time.deltaTime;
            if (loadingSceneAsync.progress >= .9f && remainingDelay < 0)
            {
                loadingSceneAsync.allowSceneActivation = true;

            }
            yield return null;
        }
    }

    IEnumerator LoadMapAsync(string sceneReference)
    {
        yield return new WaitForSeconds(0.5f);

        loadingSceneAsync = SceneManager.LoadSceneAsync(sceneReference, LoadSceneMode.Additive);
        loadingSceneAsync.allowSceneActivation = false;

        var remainingDelay = 1f;

        while (!loadingSceneAsync.isDone)
        {
            remainingDelay -= Time.deltaTime;
            if (loadingSceneAsync.progress >= .9f && remainingDelay < 0)
            {
                loadingSceneAsync.allowSceneActivation = true;
            }
            yield return null;
        }

        // The player is marked ready only after the additive map is active.
        Player.LocalPlayer.SetPlayerReady();

        // ici attend la fade out automatique
        if (loadingCanvas.enabled)
        {
            // The canvas stays up until a GameManager exists and reports gameStarted, plus two
            // more seconds. It then fades out over 0.3 seconds.
            yield return new WaitUntil(() => GameManager.instance != null);
            yield return new WaitUntil(() => GameManager.instance.gameStarted == true);
            yield return new WaitForSeconds(2f);
            loadingCanvas.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
            {
                loadingCanvas.enabled = false;
            });

        }
    }

    IEnumerator UnLoadMapAsync(string sceneReference)
    {
        yield return new WaitForSeconds(1.5f);
        // The 1.5-second delay comes before unloading. UnloadAllEmbeddedSceneObjects also unloads
        // objects that the scene embeds.
        loadingSceneAsync = SceneManager.UnloadSceneAsync(sceneReference, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);

        while (!loadingSceneAsync.isDone)
        {
            yield return null;
        }

        if (loadingCanvas.enabled)
        {
            loadingCanvas.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
            {
                loadingCanvas.enabled = false;
            });
        }
    }

    public override void OnClientChangeScene(string newSceneName, SceneOperation sceneOperation, bool customHandling)
    {
        if (string.IsNullOrWhiteSpace(newSceneName))
        {
            Debug.LogError("ClientChangeScene empty scene name");
            return;
        }

        // A host's Normal change is already loaded by ServerChangeScene, so the client side skips
        // it.
        if (NetworkServer.active && sceneOperation == SceneOperation.Normal)
        {
            return;
        }

        clientSceneOperation = sceneOperation;

        // When changing scene in host mode, the server already handles the loading state,
        // so the client flag is only set when not running as server.
        if (!NetworkServer.active) NetworkClient.isLoadingScene = true;

        switch (sceneOperation)
        {
            case SceneOperation.Normal:
                loadingCanvas.enabled = true;
                loadingCanvas.GetComponent<CanvasGroup>().DOFade(1, 0.2f).OnComplete(() =>
                {
                    StartCoroutine(LoadSceneAsync(newSceneName));
                });
                break;

            case SceneOperation.LoadAdditive:
                // Loads only a scene not already found by name or path. Otherwise the loading flag
                // is cleared so the client is not left waiting in a loading state.
                if (!SceneManager.GetSceneByName(newSceneName).IsValid() && !SceneManager.GetSceneByPath(newSceneName).IsValid())
                {
                    loadingCanvas.enabled = true;

                    loadingCanvas.GetComponent<CanvasGroup>().DOFade(1, 0.2f).OnComplete(() =>
                    {
                        StartCoroutine(LoadMapAsync(newSceneName));
                    });
                }
                else
                {
                    Debug.LogWarning($"Scene {newSceneName} is already loaded");
                    NetworkClient.isLoadingScene = false;
                }
                break;

            case SceneOperation.UnloadAdditive:
                // Unloads only a scene found by name or path, and otherwise clears the loading
                // flag in the same way.
                if (SceneManager.GetSceneByName(newSceneName).IsValid() || SceneManager.GetSceneByPath(newSceneName).IsValid())
                {
                    loadingCanvas.enabled = true;
                    loadingCanvas.GetComponent<CanvasGroup>().DOFade(1, 0.2f).OnComplete(() =>
                    {
                        StartCoroutine(UnLoadMapAsync(newSceneName));
                    });
                }
                else
                {
                    Debug.LogWarning($"Cannot unload {newSceneName} with UnloadAdditive operation");
                    NetworkClient.isLoadingScene = false;
                }
                break;
        }

        // don't change the client's current scene, 
        // the additive scene is extra to what the client already has loaded
        if (sceneOperation == SceneOperation.Normal)
        {
            networkSceneName = newSceneName;

        }
    }
    /// <summary>
    /// Hides the loading canvas after a 2-second wait and a 0.3-second fade-out.
    /// </summary>
    public override void InitializeLobby()
    {
        StartCoroutine(InitiliazeLobbyCo());
    }

    IEnumerator InitiliazeLobbyCo()
    {
        yield return new WaitForSeconds(2.0f);
        var dotTween = loadingCanvas.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
        // The canvas is disabled only after the fade tween completes, so the fade stays visible.
        yield return dotTween.WaitForCompletion();
        loadingCanvas.enabled = false;
    }
}
