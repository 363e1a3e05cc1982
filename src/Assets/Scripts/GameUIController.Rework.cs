using System;
using UnityEngine;

/// <summary>
/// Due to limitations in the original design of the Ready / Go / Game Over / Offline build UI,
/// there are two parallel implementatinos which cross-add functinoality. This file contains partials
/// which have been split off. Note that the two versions of the UI work together in both ways which
/// isn't desirable but it's also because of limitations in the design. Both versions of the UI work
/// but have cross-linked dependancies. Consequently each version of the UI should only operate within
/// its defined range of functionality.
/// </summary>
public partial class GameUIController : MonoBehaviour
{

	public static Action OnDeathFlowContinueQuit = () => {};

}
