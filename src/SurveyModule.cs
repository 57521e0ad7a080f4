/*
 * A ShipModule with nothing added, relying only on base behaviour.
 */
using UnityEngine;

public class SurveyModule : ShipModule
{
}
