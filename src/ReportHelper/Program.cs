/*
 * Runs a command-line tool that loads a Crystal Reports file and, depending on /Action, exports it
 * to a disk file, prints it, writes an XML description of it, or manages stored database
 * credentials. Main parses the switches with ArgGet, may change the working directory, and hands
 * report loading to loadReport, which logs on to data sources with credentials from Config and
 * applies parameter values. loadReport stores most failures in ReportInfo.InitError instead of
 * throwing, so Export and Print refuse to go on when it is set while Inspect only warns. Config
 * keeps the credential list in memory, loaded once from the executable's configuration file and
 * saved back as XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.Shared;

using static ReportHelper.ReportHelperSupport;
using static Utility.ReportHelperExtensions;
using static Utility.ReportHelperShared;

namespace ReportHelper {
	class Program {
		/// <summary>
		/// True only when none of stdin, stdout or stderr is redirected and the session is
		/// user-interactive; it gates the sample command lines printed by ArgumentHelp.
		/// </summary>
		internal static bool IsInteractive = !Console.IsOutputRedirected && !Console.IsInputRedirected && !Console.IsErrorRedirected && Environment.UserInteractive;
		/// <summary>
		/// Narrows IsInteractive to a console whose working directory is the executable's folder
		/// and whose cursor is still at the top-left, as in a fresh window with nothing written to
		/// it yet.
		/// </summary>
		private static bool IsInteractiveDirectOpen = IsInteractive && Environment.CurrentDirectory == Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) && Console.CursorTop == 0 && Console.CursorLeft == 0;
		/// <summary>
		/// Also requires the window title and the first command-line argument to equal the entry
		/// assembly's full path; Main uses this to pause before a help screen would close.
		/// </summary>
		internal static bool IsStartedFromGui = IsInteractiveDirectOpen && Console.Title == Environment.GetCommandLineArgs()[0] && Environment.GetCommandLineArgs()[0] == Assembly.GetEntryAssembly().Location;
		/// <summary>
		/// Detects a hosting process by the text vshost in the first command-line argument.
		/// </summary>
		internal static bool IsStartedFromVisualStudio = IsInteractiveDirectOpen && Environment.GetCommandLineArgs()[0].Contains("vshost");

		/// <summary>
		/// Returns 0 on success and 1 for help, bad arguments or any processing failure, so callers
		/// can test the exit code.
		/// </summary>
		static int Main(string[] args) {
			// ArgGet returns an empty string for a bare /Help, so the switch counts even without a
			// value.
			if (args.Length == 0 || args.ArgGet(Utility.ReportHelperArguments.Help) != null) {
				WriteHelpInfo();
				// Waits for a key only when the window would otherwise close right after printing.
				if (IsStartedFromVisualStudio || IsStartedFromGui) {
					Console.Write("Press any key to continue ...");
					Console.ReadKey(true);
				}
				return 1;
			}

			// Unique parse code to handle failures, get the action
			Utility.ReportHelperAction action;
			string path, report, reportParams, output;
			try {
				// Action is the one required switch; GetEnumOrFail matches it case-insensitively,
				// so /Action=export and /Action:Export both select Export, and an unknown name
				// lands in the catch below with the help text.
				string av = args.ArgGet(Utility.ReportHelperArguments.Action);
				if (string.IsNullOrWhiteSpace(av)) throw new ArgumentException("No Action specified");
				action = GetEnumOrFail<Utility.ReportHelperAction>(av);

				// These switches stay null when absent; each action checks the ones it needs.
				path = args.ArgGet(Utility.ReportHelperArguments.Path);
				report = args.ArgGet(Utility.ReportHelperArguments.Report);
				reportParams = args.ArgGet(Utility.ReportHelperArguments.ReportParams);
				output = args.ArgGet(Utility.ReportHelperArguments.Output);
			} catch (Exception ex) {
				WriteHelpInfo(ex);
				return 1;
			}

			ReportDocument rdoc = null;
			try {
				Console.WriteLine("Initializing...");

				// Set the current directory to the provided path
				if (path != null) {
					// A bare /Path yields an empty string from ArgGet, which selects the
					// executable's own folder; relative report, parameter and output paths are
					// then resolved against the chosen directory.
					if (string.IsNullOrWhiteSpace(path)) {
						path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					}
					Console.WriteLine("Path: " + path);
					Directory.SetCurrentDirectory(path);
				}

				// Action on the provided report
				switch (action) {
				case Utility.ReportHelperAction.SavePassword:
					// With all four credential switches absent, Config.SetPassword lists the
					// stored entries instead of saving one.
					Config.SetPassword(args.ArgGet(Utility.ReportHelperArguments.Server), args.ArgGet(Utility.ReportHelperArguments.Database), args.ArgGet(Utility.ReportHelperArguments.User), args.ArgGet(Utility.ReportHelperArguments.Password));
					break; // Success
				case Utility.ReportHelperAction.ClearConfig:
					Config.ClearConfig();
					break; // Success

				case Utility.ReportHelperAction.Export:
					// Checked before the report is loaded so a missing /Output fails without
					// starting the runtime.
					if (string.IsNullOrEmpty(output)) throw new ArgumentException("No destination file specified.");

					ReportInfo reportInfoExport;
					rdoc = loadReport(report, reportParams, out reportInfoExport);
					// Turns the error loadReport recorded into an exception, which the outer catch
					// reports with exit code 1.
					if (reportInfoExport.InitError != null) throw new Exception(reportInfoExport.InitError);  // Don't create or write if there are exceptions

					ExportOptions options = rdoc.ExportOptions;
					options.ExportDestinationType = ExportDestinationType.DiskFile;
					options.DestinationOptions = new DiskFileDestinationOptions {
						DiskFileName = output
					};
					// The format comes only from the output file's extension, compared
					// case-insensitively: Report.PDF selects pdf, while a name with no extension
					// gives an empty string and GetEnumOrFail throws ArgumentNullException.
					SupportedTypes st = GetEnumOrFail<SupportedTypes>(Path.GetExtension(output).Replace(".", ""));
					switch (st) {
					// Group and report sections are left out so only detail rows are written,
					// separated by commas and quoted with double quotes.
					case SupportedTypes.csv:
						options.ExportFormatType = ExportFormatType.CharacterSeparatedValues;
						options.ExportFormatOptions = new CharacterSeparatedValuesFormatOptions {
							GroupSectionsOption = CsvExportSectionsOption.DoNotExport,
							ReportSectionsOption = CsvExportSectionsOption.DoNotExport,
							ExportMode = CsvExportMode.Standard,
							SeparatorText = ",",
							Delimiter = "\""
						};
						break;
					case SupportedTypes.doc:
						options.ExportFormatType = ExportFormatType.WordForWindows;
						break;
					case SupportedTypes.html:
						options.ExportFormatType = ExportFormatType.HTML40;
						// HTML export names its file in the format options as well as in the disk
						// destination.
						options.ExportFormatOptions = new HTMLFormatOptions {
							HTMLFileName = output
						};
						break;
					case SupportedTypes.pdf:
						options.ExportFormatType = ExportFormatType.PortableDocFormat;
						break;
					case SupportedTypes.rtf:
						options.ExportFormatType = ExportFormatType.EditableRTF;
						break;
					case SupportedTypes.tsv:
						options.ExportFormatType = ExportFormatType.TabSeperatedText;
						break;
					case SupportedTypes.txt:
						options.ExportFormatType = ExportFormatType.Text;
						break;
					case SupportedTypes.xls:
						options.ExportFormatType = ExportFormatType.Excel;
						break;
					case SupportedTypes.xlsx:
						options.ExportFormatType = ExportFormatType.ExcelWorkbook;
						break;
					case SupportedTypes.xml:
						options.ExportFormatType = ExportFormatType.Xml;
						break;
					default:
						// Reached when GetEnumOrFail returns a value with no case here, such as a
						// numeric extension that Enum.Parse accepts.
						throw new ArgumentException("Unsupported Export Type [" + st + "]");
					}

					Console.WriteLine("Exporting to [" + output + "]...");
					// Export takes the destination, format and CSV or HTML options set above.
					rdoc.Export();
					Console.WriteLine("Export complete.");
					break; // Success

				case Utility.ReportHelperAction.Print:
					// For Print, /Output holds the printer name rather than a file path.
					if (string.IsNullOrEmpty(output)) throw new ArgumentException("No destination printer specified.");

					ReportInfo reportInfoPrint;
					rdoc = loadReport(report, reportParams, out reportInfoPrint);
					if (reportInfoPrint.InitError != null) throw new Exception(reportInfoPrint.InitError);  // Don't create or write if there are exceptions
					Console.WriteLine("Printing to [" + output + "]...");

					PrintReportOptions p = new PrintReportOptions {
						PrinterName = output
					};
					// Prints through the report client document's print controller with only the
					// printer name set on PrintReportOptions.
					rdoc.ReportClientDocument.PrintOutputController.PrintReport(p);
					Console.WriteLine("Print complete.");
					break; // Success

				case Utility.ReportHelperAction.Inspect:
				// Any action not handled above lands here with Inspect; unlike Export and Print,
				// an InitError only warns so the report details are still shown.
				default:
					// Everything off of the report, Throws if report file is bad (doesn't report db or param issues)
					ReportInfo r;
					rdoc = loadReport(report, reportParams, out r);
					if (r.InitError != null) {
						Console.WriteLine("Warning: " + r.InitError); // Continue
					}
					var xml = r.ToXml();
					if (IsInteractive) {
						ArgumentHelp(r, Path.GetFileName(report));
					}
					try {
						// Warns when /Output ends in an export extension such as .pdf, since
						// Inspect writes XML there; a non-matching extension throws in
						// GetEnumOrFail and a null output throws at Replace, and the empty catch
						// swallows both.
						GetEnumOrFail<SupportedTypes>(Path.GetExtension(output).Replace(".", ""));
						Console.WriteLine("Warning: Output file extension matches an Report Export Type when action is [Inspect].");
					} catch {
						// Ignore non-match to Export Types
					}
					// Without /Output the XML goes to the console; with it, File.WriteAllText
					// overwrites any existing file.
					if (string.IsNullOrEmpty(output)) {
						Console.WriteLine("--- Report Details --------------------------------------");
						Console.WriteLine(xml);
					} else {
						File.WriteAllText(output, xml);
					}
					break; // Success
				};
				return 0;
			} catch (Exception ex) {
				Console.Error.WriteLine("Can't process report, " + FormatError(ex));
				return 1;
			} finally {
				// Runs on every exit from the try, including the returns, so a report that
				// loadReport returned gets closed; rdoc stays null for SavePassword, ClearConfig
				// and failures before loading.
				rdoc?.Close();
				Console.WriteLine("Closing.");
			}
		}

		// Examples based on report file
		static void ArgumentHelp(ReportInfo reportInfo, string reportFile) {
			// Prints Export and Print command lines for this report, appending /ReportParams built
			// from sample parameter values; nothing is appended when
			// FormatParametersForCommandLine returns an empty string.
			const string prefix = " e.g. ";

			var ps = reportInfo.GetSampleParamValues();
			string p = ps.FormatParametersForCommandLine();
			if (!string.IsNullOrEmpty(p)) {
				p = " /ReportParams=" + p;
			}
			Console.WriteLine("--- Run Report ------------------------------------------");
			Console.WriteLine(string.Format(prefix + "{0} /Action=Export /Report={1} /Output=Report.pdf", GetExecutableName(), reportFile) + p);
			Console.WriteLine(string.Format(prefix + "{0} /Action=Print /Report={1} /Output=\"Printer Name\"", GetExecutableName(), reportFile) + p);
		}

		static void WriteHelpInfo(Exception ex = null) {
			Console.Write(GetAssemblyHelp());
			Console.WriteLine("=== Arguments ===========================================");
			// Both prefixes are non-null, so each argument prints as /Name padded to a common
			// column followed by its description.
			Console.Write(GetEnumHelp<Utility.ReportHelperArguments>(" /", ""));
			Console.WriteLine("--- Examples --------------------------------------------");
			// A null value prefix prints only each action's Description text, after " e.g. " and
			// the executable name.
			Console.Write(GetEnumHelp<Utility.ReportHelperAction>(null, " e.g. " + GetExecutableName() + " "));
			Console.WriteLine("---------------------------------------------------------");
			Console.WriteLine("Export Options: " + GetEnumOptions<SupportedTypes>());

			Console.WriteLine("For more details see: www.vendor.example/docs");
			if (ex != null) {
				Console.WriteLine("---------------------------------------------------------");
				Console.WriteLine("Error: " + ex.Message);
			}
		}

		/// <summary>
		/// Checks the file, creates the runtime document, loads it, logs on, collects top-level
		/// parameters into reportDetails and applies supplied values. A missing file or a runtime
		/// or load failure throws; every later failure is caught into reportDetails.InitError, and
		/// the partly prepared document is still returned so Inspect can describe it.
		/// </summary>
		static ReportDocument loadReport(string reportFile, string paramData, out ReportInfo reportDetails) {
			// Both path checks run before the runtime is created, so a bad path fails fast.
			if (string.IsNullOrEmpty(reportFile)) throw new ArgumentException("No report specified.");
			if (!File.Exists(reportFile)) throw new ArgumentException("Report file [" + reportFile + "] missing.");
			// Assigned before any runtime call so every normal return carries a ReportInfo to hold
			// InitError.
			reportDetails = new ReportInfo();
			Console.WriteLine("Initialize Runtime...");
			ReportDocument rdoc = null;
			try {
				rdoc = new ReportDocument();
			} catch (Exception ex) {
				// raiseCrystalException throws on both of its branches, so rdoc is non-null past
				// this point.
				raiseCrystalException("Can't Initialize Crystal Reports Runtime", ex);
			}
			Console.WriteLine("Load Report (" + reportFile + ")...");
			try {
				rdoc.Load(reportFile);
				Console.WriteLine("Loaded: " + reportFile);
			} catch (Exception ex) {
				// Closed before rethrowing because the caller never receives the document on this
				// path.
				rdoc.Close();
				raiseCrystalException("Can't Load Crystal Report", ex);
			}

			try {
				reportDetails.Title = rdoc.SummaryInfo.ReportTitle;
				reportDetails.Info = rdoc.SummaryInfo.ReportSubject + "\n" + rdoc.SummaryInfo.ReportComments;
				reportDetails.Params = new List<ReportInfo.ParamInfo>();

				if (rdoc.HasSavedData) {
					Console.WriteLine("Report contains Saved Data.");
				}
				// Only reports with data source connections get logon, verification and the
				// FileLastModifiedDT stamp.
				if (rdoc.DataSourceConnections.Count > 0) {
					bool foundLogon = false;
					// A single stored credential is applied to the whole document at once; with
					// zero or several stored entries GetPassword returns null and each connection
					// is matched on its own.
					var config = Config.GetPassword();
					if (config != null) {
						// An entry saved with neither server nor database is sent as user and
						// password only; otherwise server and database are passed as well.
						if (string.IsNullOrEmpty(config.Server) && string.IsNullOrEmpty(config.Database)) {
							Console.WriteLine("Login as '" + config.User + "' (Single)");
							rdoc.SetDatabaseLogon(config.User, config.Password);
						} else {
							Console.WriteLine(string.Format("Login to {0} (Single)", getCredentialsString(config)));
							rdoc.SetDatabaseLogon(config.User, config.Password, config.Server, config.Database, true);
						}
						foundLogon = true;
					} else {
						// Integrated security and credentials saved in the report are left as they
						// are; only connections lacking a user or password are looked up in the
						// stored list.
						foreach (InternalConnectionInfo connection in rdoc.DataSourceConnections) {
							if (connection.IntegratedSecurity) {
								Console.WriteLine("Login with Integrated Security");
							} else if (!string.IsNullOrEmpty(connection.UserID) && !string.IsNullOrEmpty(connection.Password)) {
								Console.WriteLine(string.Format("Report contains credentials for {0}", getCredentialsString(connection.ServerName, connection.DatabaseName, connection.UserID)));
							} else {
								// The stored lookup compares with ==, so matching is
								// case-sensitive and a null user only matches an entry whose user
								// is null.
								config = Config.GetPassword(connection.ServerName, connection.DatabaseName, connection.UserID);
								if (config == null) {
									// A missing credential does not stop the loop, but it blocks
									// VerifyDatabase and makes Export and Print fail; with several
									// unmatched connections only the last message remains.
									reportDetails.InitError = "No credentials found";
									var credParts = new List<string>();
									// The server is omitted when it equals the database name
									// ignoring case; e.g. server SALES, database sales, user rpt
									// gives "No credentials found for Database: [sales], User:
									// [rpt]."
									if (!string.IsNullOrEmpty(connection.ServerName) && !connection.ServerName.Equals(connection.DatabaseName, StringComparison.InvariantCultureIgnoreCase))
										credParts.Add("Server: [" + connection.ServerName + "]");
									if (!string.IsNullOrEmpty(connection.DatabaseName))
										credParts.Add("Database: [" + connection.DatabaseName + "]");
									if (!string.IsNullOrEmpty(connection.UserID))
										credParts.Add("User: [" + connection.UserID + "]");
									if (credParts.Count > 0)
										reportDetails.InitError += " for " + string.Join(", ", credParts) + ".";
									else
										reportDetails.InitError += ".";
								} else {
									Console.WriteLine(string.Format("Login to {0} (Selected)", getCredentialsString(config)));
									connection.SetConnection(config.Server, config.Database, config.User, config.Password);
									foundLogon = true;
								}
							}
						}
					}
					// Verification runs only when a stored logon was applied and nothing has
					// failed, so a report relying only on integrated security or embedded
					// credentials is not verified here.
					if (foundLogon && reportDetails.InitError == null) {
						rdoc.VerifyDatabase();
					}
					reportDetails.FileLastModifiedDT = File.GetLastWriteTime(reportFile);
				}

				foreach (ParameterField p in rdoc.ParameterFields) {
					// ReportName is for subreports, we only care about External Params
					if (p.ReportName.Length <= 0) {
						Console.WriteLine("Param: " + (!string.IsNullOrWhiteSpace(p.PromptText) ? p.PromptText : p.Name) + " (" + p.ParameterValueType + ")");
						// A parameter is required when its prompt is not optional and the report
						// holds no current value; Type drops the word Parameter, so
						// StringParameter becomes String.
						reportDetails.Params.Add(new ReportInfo.ParamInfo {
							Name = p.Name,
							Prompt = p.PromptText,
							Required = p.IsOptionalPrompt == false && p.HasCurrentValue == false,
							Type = p.ParameterValueType.ToString().Replace("Parameter", "")
						});
					}
				}

				// Stays empty when /ReportParams is absent, leaving the report's own parameter
				// values untouched.
				var paramArg = new List<ParamValue>();
				// Accepts [K:v;...] or pathToFile
				if (paramData != null) {
					try {
						// Brackets are stripped, entries split on ';' and each entry on ':' into
						// exactly two trimmed parts; e.g. "[Region: West;Count:5]" gives
						// Region=West and Count=5, blank entries are skipped, and a value
						// containing ':' throws.
						if (paramData.StartsWith("[") && paramData.EndsWith("]")) {
							paramData = paramData.Substring(1, paramData.Length - 2);
							foreach (string kv in paramData.Split(';')) {
								if (!string.IsNullOrWhiteSpace(kv)) {
									string[] kvParts = kv.Split(':');
									if (kvParts.Length == 2) {
										paramArg.Add(new ParamValue(kvParts[0]?.Trim(), kvParts[1]?.Trim()));
									} else {
										throw new ArgumentException("Invalid KeyValue.");
									}
								}
							}
						} else if (File.Exists(paramData)) {
							// Any other value must be a path to an XML file holding a list of
							// ParamValue entries.
							paramArg = File.ReadAllText(paramData).FromXml<List<ParamValue>>(false);
						} else {
							throw new ArgumentException("Invalid Structure or File missing");
						}
					} catch (Exception ex) {
						// On a parse failure the sample command lines are shown first; the wrapped
						// error then reaches the outer catch and becomes InitError.
						if (IsInteractive) {
							ArgumentHelp(reportDetails, Path.GetFileName(reportFile));
						}
						throw new ArgumentException("Can't parse report arguments.", ex);
					}

					// Setup evaluated args
					if (paramArg != null && paramArg.Count > 0) {
						foreach (ParamValue pa in paramArg) {
							try {
								if (string.IsNullOrEmpty(pa.Name)) throw new ArgumentException("Null Param Key");
								// A null lookup result is reported as Invalid Param; the wrap
								// below adds the name and value either way.
								ParameterField pf = rdoc.ParameterFields[pa.Name];
								if (pf == null) throw new ArgumentException("Invalid Param [" + pa.Name + "]");
								// An empty value means null: allowed only when the parameter
								// accepts null, and set as a discrete DBNull value.
								if (string.IsNullOrEmpty(pa.Value)) {
									if (!pf.EnableNullValue)
										throw new ArgumentException("Null not permitted for [" + pa.Name + "]");
									ParameterDiscreteValue pdv = new ParameterDiscreteValue();
									pdv.Value = DBNull.Value;
									rdoc.SetParameterValue(pa.Name, pdv);
									continue;
								}
								// Booleans and dates get a converted value when parsing succeeds
								// and the raw string otherwise, while numbers must parse or the
								// parameter fails.
								switch (pf.ParameterValueType) {
									case ParameterValueKind.BooleanParameter: {
											if (bool.TryParse(pa.Value, out bool b)) {
												rdoc.SetParameterValue(pa.Name, b);
												break;
											}
											rdoc.SetParameterValue(pa.Name, pa.Value);
											break;
										}
									case ParameterValueKind.DateParameter:
									case ParameterValueKind.DateTimeParameter: {
											// DateTime.TryParse uses the current culture, so the
											// accepted date layout depends on the machine's
											// regional settings.
											if (DateTime.TryParse(pa.Value, out DateTime d)) {
												rdoc.SetParameterValue(pa.Name, d);
												break;
											}
											rdoc.SetParameterValue(pa.Name, pa.Value);
											break;
										}
									case ParameterValueKind.NumberParameter:
									case ParameterValueKind.CurrencyParameter: {
											// Whole numbers are tried as long first so integers
											// keep an integral type; e.g. "42" becomes 42L and
											// "4.5" becomes the double 4.5.
											if (long.TryParse(pa.Value, out long l)) {
												rdoc.SetParameterValue(pa.Name, l);
												break;
											}
											if (double.TryParse(pa.Value, out double db)) {
												rdoc.SetParameterValue(pa.Name, db);
												break;
											}
											throw new ArgumentException("Can't convert to either Long or Double.");
										}
									default: {
											rdoc.SetParameterValue(pa.Name, pa.Value);
											break;
										}
								}
							} catch (Exception ex) {
								// The first bad entry ends parameter processing; this exception
								// reaches the catch below.
								throw new ArgumentException(string.Format("Can't set param [{0}] with value '{1}'", pa.Name, pa.Value), ex);
							}
						}
					}
				}
			} catch (Exception ex) {
				// Everything after loading is caught here, so callers must check InitError rather
				// than expect an exception.
				reportDetails.InitError = FormatError(ex);
			}
			return rdoc;
		}

		private static string getCredentialsString(Config.DatabaseConnection credentials) {
			return getCredentialsString(credentials.Server, credentials.Database, credentials.User);
		}
		/// <summary>
		/// Builds a log label without the password: server DB1, database Sales and user rpt give
		/// "'DB1/Sales' as 'rpt'", and a server equal to the database ignoring case is shown once.
		/// </summary>
		private static string getCredentialsString(string server, string database, string user) {
			var dsString = string.IsNullOrEmpty(server) ? database : string.IsNullOrEmpty(database) ? server : server.Equals(database, StringComparison.InvariantCultureIgnoreCase) ? server : server + "/" + database;
			return string.Format("'{0}' as '{1}'", dsString, user);
		}

		/// <summary>
		/// Throws on both branches; a TypeInitializationException wrapping FileNotFoundException is
		/// reported as a missing runtime, naming 64 or 32 bit from the current process.
		/// </summary>
		static void raiseCrystalException(string msg, Exception ex) {
			if (ex is TypeInitializationException && ex.InnerException != null && ex.InnerException is FileNotFoundException) {
				throw new Exception("Crystal Reports Runtime is not installed.  Please install the " + (Environment.Is64BitProcess ? "64" : "32") + "bit Runtime.\n", ex);
			} else {
				throw new Exception(msg, ex);
			}
		}
	}

	/// <summary>
	/// Keeps stored database credentials in a custom section of the executable's configuration
	/// file. The section's Data string holds the list as XML; the static constructor parses it
	/// once, later changes go to the in-memory list, and saveConfig writes the whole list back.
	/// </summary>
	public static class Config {
		private const string PASSWORDS_SECTION = "Passwords";
		private static System.Configuration.Configuration configRoot = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
		static PasswordSection passwordSection = configRoot.GetSection(PASSWORDS_SECTION) as PasswordSection;
		private static List<DatabaseConnection> passwordList;

		static Config() {
			// A file without the section gets an empty one registered, so saveConfig has a section
			// to write.
			if (passwordSection == null) {
				passwordSection = new PasswordSection();
				configRoot.Sections.Add(PASSWORDS_SECTION, passwordSection);
			}
			passwordList = passwordSection.Data.FromXml<List<DatabaseConnection>>(true);
		}

		/// <summary>
		/// Returns the stored entry only when exactly one exists; with zero or several it returns
		/// null, which loadReport reads as no single logon.
		/// </summary>
		public static DatabaseConnection GetPassword() {
			if (passwordList.Count == 1) {
				return passwordList[0];
			}
			return null;
		}

		internal static DatabaseConnection GetPassword(string server, string database, string user) {
			foreach (var credential in passwordList) {
				if (server == credential.Server && database == credential.Database && user == credential.User) {
					return credential;
				}
			}
			return null;
		}

		internal static void SetPassword(string server, string database, string user, string password) {
			// With every argument empty, lists stored server, database and user in 32-wide columns
			// instead of saving; passwords are not printed here.
			if (string.IsNullOrEmpty(server) && string.IsNullOrWhiteSpace(database) && string.IsNullOrWhiteSpace(user) && string.IsNullOrWhiteSpace(password)) {
				var border = "".PadRight(96, '-');
				Console.WriteLine("Stored Credentials");
				Console.WriteLine(border);
				foreach (var item in passwordList) {
					Console.WriteLine("{0} {1} {2}", (item.Server ?? "").PadRight(32), (item.Database ?? "").PadRight(32), (item.User ?? "").PadRight(32));
				}
				Console.WriteLine(border);
			} else {
				// An existing entry with the same server, database and user only has its password
				// replaced, so this method adds no second entry for that triple.
				var item = GetPassword(server, database, user);
				if (item == null) {
					passwordList.Add(new DatabaseConnection {
						Server = server,
						Database = database,
						User = user,
						Password = password
					});
				} else {
					item.Password = password;
				}
				saveConfig();
				Console.WriteLine("Password Saved.");
			}
		}

		internal static void ClearConfig() {
			// Replaces the list and saves, leaving an empty XML list in the section.
			passwordList = new List<DatabaseConnection>();
			saveConfig();
		}

		private static void saveConfig() {
			// The whole in-memory list is serialised, replacing whatever Data held when the file
			// was read.
			passwordSection.Data = passwordList.ToXml();

			// Encrypt if possible
			if (!passwordSection.SectionInformation.IsProtected && !passwordSection.ElementInformation.IsLocked) {
				passwordSection.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
				passwordSection.SectionInformation.ForceSave = true;
			}
			// Full mode writes all properties, including those equal to their defaults.
			configRoot.Save(System.Configuration.ConfigurationSaveMode.Full);
		}

		[Serializable]
		public class DatabaseConnection {
			/// <summary>
			/// These public fields are the serialised shape of each entry in Data; Server and
			/// Database may be null.
			/// </summary>
			public string Server, Database, User, Password;
		}

		[Serializable]
		class PasswordSection : System.Configuration.ConfigurationSection {
			[System.Configuration.ConfigurationProperty("Data", IsRequired = true)]
			public string Data {
				get => this["Data"] as string;
				set => this["Data"] = value;
			}
		}
	}

}
