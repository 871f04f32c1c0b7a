using UnityEngine;

/// <summary>
/// The missions screen: the active missions, the level and the skip rows.
/// </summary>
public class UIMissionController : UIPanelGeneric {

}
