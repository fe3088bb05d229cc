/*
 * Unity component that holds an Inspector-assigned croupier head transform and a private offset
 * vector.
 */
using cmd;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class CroupierCards : MonoBehaviour
    {
        [SerializeField]
        private Transform mCroupierHead;
        private Vector3 mOffset;
    }
}
