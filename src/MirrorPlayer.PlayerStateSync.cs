/*
 * Switches which child model of the player is shown and retunes the player's collider, animator,
 * name label and front camera to match, on every client. SendPlayerStateToClient is the general
 * switch over all character and vehicle forms. SendSuperheroFlyStateToClient is a narrower
 * variant, reached through the SwitchSuperheroFlyState command, that only reconfigures the Run
 * form and turns flight on. In both RPCs the owning client also stores the chosen state in
 * MathCalc.currPlayerState and reports it to the server with CmdSetCurrPlayerState.
 * CmdSetPlayerState and CmdSetPlayerSitPos store a state name and a seat position on the server
 * copy of the player.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using Debug = UnityEngine.Debug;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Runs on every client when invoked on the server. Enumerating a Transform yields its direct
    /// children. A child whose name equals gameObjectName exactly is activated and configured, and
    /// every other child is deactivated. The tests below use Contains, so a name holding several
    /// keywords runs every matching block in order, and the later block wins for shared settings.
    /// </summary>
    [ClientRpc]
    private void SendPlayerStateToClient(string gameObjectName)
    {
        List<GameObject> disableList = new List<GameObject>();
        foreach (var child in transform.GetComponent<Transform>())
        {
            if (((Transform)child).gameObject.name.Equals(gameObjectName))
            {
                ((Transform)child).gameObject.SetActive(true);
                // The name label and front camera are moved under the chosen model so they follow
                // it. Reparenting keeps world scale, so localScale is reset to one to take on the
                // model's scale instead.
                playerNameTf.transform.parent = (Transform)child;
                playerNameTf.transform.localScale = Vector3.one;
                
                camPlayerFront.transform.parent = ((Transform)child);
                camPlayerFront.gameObject.SetActive(true);
                camPlayerFront.transform.localScale = Vector3.one;
                
                // Flight control is turned off for every form here; only
                // SendSuperheroFlyStateToClient turns it back on.
                currentRunPlayer.GetComponent<PlayerFly>().enabled = false;
                
                // Fly raises the model 0.7 units and uses an upright capsule (direction 1 is the Y
                // axis) with radius 0.8 and height 2, centered 1 unit up.
                if (gameObjectName.Contains("Fly"))
                {
                    ((Transform)child).transform.localPosition = Vector3.up * 0.7f;
        
                    capsuleCollider.direction = 1;
                    capsuleCollider.radius = 0.8f; 
                    capsuleCollider.height = 2f; 
                    capsuleCollider.center = new Vector3(0, 1, 0);
                    capsuleCollider.isTrigger = false;

                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    
                    GetComponent<Animator>().runtimeAnimatorController = flyPlayerAnimatorCtrl;
                    playerNameTf.transform.localPosition = Vector3.up * 0.9f;

                    // Only the owning client records the state locally and sends it to the server;
                    // other clients only update what they display.
                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Fly";
                        CmdSetCurrPlayerState("Fly");
                    }
                    
                    camPlayerFront.transform.localEulerAngles = new Vector3(11, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 0.55f, 2.12f);
                }
                
                if (gameObjectName.Contains("Run"))
                {
                    ((Transform)child).transform.localPosition = Vector3.zero;
        
                    capsuleCollider.direction = 1;
                    capsuleCollider.radius = 0.5f; 
                    capsuleCollider.height = 2f; 
                    capsuleCollider.center = new Vector3(0, 1, 0);
                    capsuleCollider.isTrigger = false;

                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    
                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Run";
                        CmdSetCurrPlayerState("Run");
                    }
                    // Run and Clone models are collected so that, if several children share this
                    // exact name, only the first one stays active after the loop.
                    disableList.Add(((Transform)child).gameObject);
                    
                    camPlayerFront.transform.localEulerAngles = new Vector3(10, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 1.8f, 1.1f);
                    
                    // Run puts the running controller on both the model and this object, with root
                    // motion off. It also resets the model's local transform so the model sits at
                    // the player origin.
                    currentRunPlayer.GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
                    GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
                    currentRunPlayer.GetComponent<Animator>().applyRootMotion = false;
                    
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    playerNameTf.transform.localPosition = Vector3.up * 2.05f;
                    currentRunPlayer.transform.localPosition = Vector3.zero;
                    currentRunPlayer.transform.localEulerAngles = Vector3.zero;
                    currentRunPlayer.transform.localScale = Vector3.one * 1f;
                }
                
                if (gameObjectName.Contains("Dragon"))
                {
                    ((Transform)child).transform.localPosition = Vector3.zero;
        
                    capsuleCollider.direction = 1;
                    // Dragon keeps an upright capsule but with radius 10, and places the label 4
                    // units up. The front camera keeps whatever local pose it had.
                    capsuleCollider.radius = 10f; 
                    capsuleCollider.height = 2f; 
                    capsuleCollider.center = new Vector3(0, 1, 0);
                    capsuleCollider.isTrigger = false;

                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    
                    GetComponent<Animator>().runtimeAnimatorController = driveDragonAnimatorCtrl;
                    playerNameTf.transform.localPosition = Vector3.up * 4f;

                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Dragon";
                        CmdSetCurrPlayerState("Dragon");
                    }
                }
                
                if (gameObjectName.Contains("Car"))
                {
                    ((Transform)child).transform.localPosition = Vector3.zero;
        
                    // Direction 2 lays the capsule along the Z axis: height 3.9, radius 0.35,
                    // centered 0.7 up. The controller is set to null, so this object's Animator
                    // plays nothing.
                    capsuleCollider.direction = 2;
                    capsuleCollider.radius = 0.35f; 
                    capsuleCollider.height = 3.9f; 
                    capsuleCollider.center = new Vector3(0, 0.7f, 0);
                    capsuleCollider.isTrigger = false;

                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    
                    GetComponent<Animator>().runtimeAnimatorController = null;
                    playerNameTf.transform.localPosition = Vector3.up * 1.7f;

                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Car";
                        CmdSetCurrPlayerState("Car");
                    }

                    camPlayerFront.transform.localEulerAngles = new Vector3(16, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 2.4f, 6.14f);
                }
                
                if (gameObjectName.Contains("Warjet"))
                {
                    ((Transform)child).transform.localPosition = Vector3.zero;
        
                    // Warjet and Helicopter use large Z-axis capsules marked as triggers, so they
                    // report overlaps without physically blocking. Their offset centers shift each
                    // capsule below and along the model.
                    capsuleCollider.direction = 2;
                    capsuleCollider.radius = 5f; 
                    capsuleCollider.height = 13f; 
                    capsuleCollider.center = new Vector3(0, -2, -0.5f);
                    capsuleCollider.isTrigger = true;

                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    
                    GetComponent<Animator>().runtimeAnimatorController = null;
                    playerNameTf.transform.localPosition = Vector3.up * 2.5f;

                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Warjet";
                        CmdSetCurrPlayerState("Warjet");
                    }

                    camPlayerFront.transform.localEulerAngles = new Vector3(17, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 5.17f, 15.83f);
                }
                
                if (gameObjectName.Contains("Helicopter"))
                {
                    ((Transform)child).transform.localPosition = Vector3.zero;
        
                    capsuleCollider.direction = 2;
                    capsuleCollider.radius = 9f; 
                    capsuleCollider.height = 15f; 
                    capsuleCollider.center = new Vector3(0, -4f, 1.3f);
                    capsuleCollider.isTrigger = true;

                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    
                    GetComponent<Animator>().runtimeAnimatorController = null;
                    playerNameTf.transform.localPosition = Vector3.up * 1.5f;

                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Helicopter";
                        CmdSetCurrPlayerState("Helicopter");
                    }

                    camPlayerFront.transform.localEulerAngles = new Vector3(18, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 1.45f, 12.5f);
                }
                
                if (gameObjectName.Contains("Clone"))
                {
                    ((Transform)child).transform.localPosition = Vector3.zero;
        
                    capsuleCollider.direction = 1;
                    capsuleCollider.radius = 0.5f; 
                    capsuleCollider.height = 2f; 
                    capsuleCollider.center = new Vector3(0, 1, 0);
                    capsuleCollider.isTrigger = false;

                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    
                    GetComponent<Animator>().runtimeAnimatorController = clonePlayerAnimatorCtrl;
                    playerNameTf.transform.localPosition = Vector3.up * 2.05f;

                    if (isLocalPlayer)
                    {
                        // Clone reports its state as "ClonePlayer", not as the substring it
                        // matched on.
                        MathCalc.currPlayerState = "ClonePlayer";
                        CmdSetCurrPlayerState("ClonePlayer");
                    }
                    disableList.Add(((Transform)child).gameObject);
                    
                    camPlayerFront.transform.localEulerAngles = new Vector3(10, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 1.8f, 1.1f);
                }
                
                // NetworkAnimator is pointed at the chosen model's Animator so animation sync
                // follows the visible form. If several children match, the last one wins.
                GetComponent<NetworkAnimator>().animator = ((Transform)child).GetComponentInChildren<Animator>();
            }
            else
            {
                ((Transform)child).gameObject.SetActive(false);
            }
        }
        
        // Keeps the first collected Run or Clone model and deactivates the rest; with fewer than
        // two, nothing changes.
        if (disableList.Count >= 2)
        {
            for (int i = 0; i < disableList.Count; i++)
            {
                if (i != 0)
                {
                    disableList[i].SetActive(false);
                }
            }
        }
        disableList.Clear();
    }

    /// <summary>
    /// Runs on the server at the owning client's request and rebroadcasts the name to all clients.
    /// </summary>
    [Command]
    private void SwitchSuperheroFlyState(string playerStateName)
    {
        Debugger.Log("SwitchPlayerState:" + playerStateName);
        this.SendSuperheroFlyStateToClient(playerStateName);
    }

    /// <summary>
    /// Uses the same child selection as SendPlayerStateToClient, but only a name containing Run
    /// gets further setup. Any other name is just activated with the label and camera moved under
    /// it, and the previous collider and animator settings stay as they were.
    /// </summary>
    [ClientRpc]
    private void SendSuperheroFlyStateToClient(string gameObjectName)
    {
        List<GameObject> disableList = new List<GameObject>();
        foreach (var child in transform.GetComponent<Transform>())
        {
            if (((Transform)child).gameObject.name.Equals(gameObjectName))
            {
                ((Transform)child).gameObject.SetActive(true);
                playerNameTf.transform.parent = (Transform)child;
                playerNameTf.transform.localScale = Vector3.one;
                
                camPlayerFront.transform.parent = ((Transform)child);
                camPlayerFront.gameObject.SetActive(true);
                camPlayerFront.transform.localScale = Vector3.one;
                
                if (gameObjectName.Contains("Run"))
                {
                    ((Transform)child).transform.localPosition = Vector3.zero;
        
                    capsuleCollider.direction = 1;
                    capsuleCollider.radius = 0.5f; 
                    capsuleCollider.height = 2f; 
                    capsuleCollider.center = new Vector3(0, 1, 0);
                    capsuleCollider.isTrigger = false;

                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    
                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Run";
                        CmdSetCurrPlayerState("Run");
                    }
                    disableList.Add(((Transform)child).gameObject);
                    
                    camPlayerFront.transform.localEulerAngles = new Vector3(10, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 1.8f, 1.1f);
                    
                    // Flight mode enables PlayerFly with its hover altitude set to the absolute
                    // value of currHeight. A negative height still gives a positive altitude; for
                    // example, -3.5 becomes 3.5.
                    PlayerFly playerFly = currentRunPlayer.GetComponent<PlayerFly>();
                    playerFly.hoverAltitude = System.Math.Abs(currHeight);
                    playerFly.enabled = true;
                    
                    // Superhero flight uses its own controller and turns root motion on, the
                    // reverse of the plain Run setup. The label also sits a little higher, at
                    // 2.23.
                    currentRunPlayer.GetComponent<Animator>().runtimeAnimatorController = superheroFlyAnimatorCtrl;
                    GetComponent<Animator>().runtimeAnimatorController = superheroFlyAnimatorCtrl;
                    currentRunPlayer.GetComponent<Animator>().applyRootMotion = true;
                    
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    playerNameTf.transform.localPosition = Vector3.up * 2.23f;
                    currentRunPlayer.transform.localPosition = Vector3.zero;
                    currentRunPlayer.transform.localEulerAngles = Vector3.zero;
                    currentRunPlayer.transform.localScale = Vector3.one * 1f;
                }

                GetComponent<NetworkAnimator>().animator = ((Transform)child).GetComponentInChildren<Animator>();
            }
            else
            {
                ((Transform)child).gameObject.SetActive(false);
            }
        }
        
        if (disableList.Count >= 2)
        {
            for (int i = 0; i < disableList.Count; i++)
            {
                if (i != 0)
                {
                    disableList[i].SetActive(false);
                }
            }
        }
        disableList.Clear();
    }

    /// <summary>
    /// Runs on the server and stores whatever state string the client sent, without checking it.
    /// </summary>
    [Command]
    private void CmdSetPlayerState(string playerState)
    {
        NetworkplayerAnimState = playerState;
    }
    
    /// <summary>
    /// Runs on the server and stores the sit position the client sent.
    /// </summary>
    [Command]
    private void CmdSetPlayerSitPos(Vector3 sitPos)
    {
        NetworkplayerSitPos = sitPos;
    }
}
