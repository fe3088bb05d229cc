/*
 * Message type that carries the GameObject which sent it.
 */
using UnityEngine;

public class InfoIMessage : IMessage {
    public GameObject sender;
}
