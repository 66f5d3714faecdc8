/*
 * Declares a class with no members in the ReportHelper namespace.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace ReportHelper {
    class ReportHelperUtility {
    }
}
