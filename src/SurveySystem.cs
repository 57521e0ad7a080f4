/*
 * The ship can survey whenever at least one survey module is present.
 */
using UnityEngine;

public class SurveySystem : ShipSystem<SurveyModule> {
    public bool CanSurvey {
        get {
            return modules.Count > 0;
        }
    }
}
