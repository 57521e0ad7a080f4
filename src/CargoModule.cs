/*
 * A StatModule with nothing added; its effect comes only from statValues.
 */
using UnityEngine;

public class CargoModule : StatModule
{
}
