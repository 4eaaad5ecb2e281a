/*
 * Exposes the singleton MonoBehaviour's StartCoroutine through ICoroutineRunner, so code with no
 * MonoBehaviour of its own can start coroutines on it.
 */
using System.Collections;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Utils
{
    public class CoroutineRunner : MonoBehaviourSingleton<CoroutineRunner>, ICoroutineRunner
    {
        Coroutine ICoroutineRunner.StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }
    }
}
