/*
 * A StatModule with nothing added; statValues alone define its modifiers.
 */
using UnityEngine;

public class CommandModule : StatModule {
}
