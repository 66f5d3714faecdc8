/*
 * Defines the command-line vocabulary of the report tool as two enums: one names each /Name=value
 * argument and one names each action. System.ComponentModel Description attributes on the members
 * carry the help text for each argument and a full usage example for each action.
 */
using System;
using System.ComponentModel;
using System.IO;

using CrystalDecisions.Shared;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.DataDefModel;

namespace Utility
{
    public enum ReportHelperArguments
    {
        [Description("Action [Inspect, Export, Print, SavePassword, ClearConfig]")]
        Action,
        [Description("Report file.")]
        Report,
        [Description("Set Application Path.")]
        Path,
        /// <summary>
        /// The value is one quoted, bracketed list with a colon between name and value and a
        /// semicolon between pairs, the same form FormatParametersForCommandLine builds.
        /// </summary>
        [Description("Report Parameters. e.g. /ReportParams=\"[param1:val1;param1:val1]\"")]
        ReportParams,
        /// <summary>
        /// For the Print action this argument holds a printer name instead of a file, as that
        /// action's example shows.
        /// </summary>
        [Description("Output File. File extension determines output type. e.g. /Output=Books.pdf")]
        Output,
        [Description("Specify the Server for the Password to be saved.")]
        Server,
        [Description("Specify the Database for the Password to be saved.")]
        Database,
        [Description("Specify the User for the Password to be saved.")]
        User,
        [Description("Specify the Password to be saved.")]
        Password,
        [Description("Returns this help.")]
        Help
    }

    public enum ReportHelperAction
    {
        [Description("/Action=Inspect /Report=Books.rpt")]
        Inspect,
        [Description("/Action=Export /Report=Books.rpt /ReportParams=\"[par1:val1;par1:val1]\" /Output=Books.pdf")]
        Export,
        [Description("/Action=Print /Report=Books.rpt /ReportParams=\"[par1:val1]\" /Output=\"Printer Name\"")]
        Print,
        /// <summary>
        /// Only this action uses the Server, Database, User and Password arguments, which name the
        /// connection the password is stored for.
        /// </summary>
        [Description("/Action=SavePassword /Server=localhost /Database=CompanyDB /User=Fred /Password=FredIsRed")]
        SavePassword,
        [Description("/Action=ClearConfig")]
        ClearConfig
    }
}
