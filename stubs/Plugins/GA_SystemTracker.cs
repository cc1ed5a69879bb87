// Stand-in for GameAnalytics' GA_SystemTracker component: src only checks that one exists.
using UnityEngine;

public class GA_SystemTracker : MonoBehaviour
{
}
