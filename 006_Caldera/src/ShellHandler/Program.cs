/*
 * Command-line entry point that picks one action from its arguments. The red switch and a single
 * plain argument build a socket command for the desktop application. The businessLogicPath and
 * softwareComponents switches log in or read cached results and print lines to the console, while
 * excelPlugInLogFile prints a log file name. Switches are checked in that fixed order, and the
 * built command, if any, is sent once at the end through ServerUtils. Failed logins set exit code
 * 1, and any exception is shown in a warning box.
 */
using System;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

using Caldera.Desktop.Client.ShellHandler;

namespace Caldera.ShellHandler
{
	class Program
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				Arguments parameters = new Arguments(args);

				string appVal = parameters[Arguments.App];
				// Stored before ConfigureLog4Net runs; Login later overwrites the same slot with
				// the application it logs into.
				if (!string.IsNullOrEmpty(appVal))
				{
					AppDomain.CurrentDomain.SetData("bootstrap:application", appVal);
				}

				ConfigureLog4Net();

				log.Info(parameters.ToCommandLine());

				// Only the red branch and the single-argument branch set this; every other branch
				// leaves it null, so nothing is sent.
				SocketCommandBase command = null;

				string red = parameters["red"];
				if (!string.IsNullOrEmpty(red))
				{
					command = new SocketOpenRedCommand(red);
				}
				else
				{
					string businessLogicPath = parameters["businessLogicPath"];
					if (!string.IsNullOrEmpty(businessLogicPath))
					{
						ILoginDetails loginDetails = Login(CalderaApplication.Rtd, parameters["parent"]);
						// A failed login or an empty business logic path sets exit code 1 and
						// prints nothing.
						if (loginDetails != null && !string.IsNullOrEmpty(loginDetails.BusinessLogicPath))
						{
							Console.WriteLine(loginDetails.BusinessLogicPath);
							if (loginDetails.SoftwareComponents != null)
							{
								foreach (string component in loginDetails.SoftwareComponents)
								{
									Console.WriteLine(component);
								}
							}
						}
						else
						{
							Environment.ExitCode = 1;
						}
					}
					else
					{
						string excelPlugInLogFile = parameters["excelPlugInLogFile"];
						if (!string.IsNullOrEmpty(excelPlugInLogFile))
						{
							string logFileName = SharedUtils.GetExcelPlugInLogFile(excelPlugInLogFile);
							Console.WriteLine(logFileName);
							log.InfoFormat("ExcelPlugInLogFile returned: {0}", logFileName);
						}
						else
						{
							if (parameters.ContainsKey("softwareComponents"))
							{
								// Only the exact string true enables check-only mode; any other
								// value logs in.
								bool checkOnly = parameters["checkOnly"] == "true";

								string[] uiComponents = null;

								string path = string.Format(@"{0}\lastknownuicomponents.txt", SharedUtils.GetLocalUserDataPath(CalderaApplication.Rtd));

								// The mutex name includes the user name, so processes of one user
								// take turns reading and writing the cached component file.
								using (Mutex m = new Mutex(false, string.Format("5CEBC5E2-4F59-44C0-B8CA-6D3FC699EB4A-{0}", Environment.UserName)))
								{
									if (checkOnly)
									{
										using (RtdLoginFactory f = new RtdLoginFactory())
										{
											// Check-only mode never calls Login; it uses the
											// factory's last known login details and falls back to
											// the cached file.
											ILoginDetails loginDetails = f.LastKnownLoginDetails;
											if (loginDetails != null && loginDetails.SoftwareComponents != null)
											{
												uiComponents = loginDetails.SoftwareComponents;
											}
											
											if (uiComponents == null)
											{
												// try file
												try
												{
													m.WaitOne();
													if (System.IO.File.Exists(path))
													{
														uiComponents = System.IO.File.ReadAllLines(path);
													}
													m.ReleaseMutex();
												}
												catch (Exception)
												{
													// just ignore...
												}
											}
										}
									}
									else
									{
										// Logs into Welmedex, while the cache file still lives
										// under the Rtd user data folder.
										ILoginDetails loginDetails = Login(CalderaApplication.Welmedex, parameters["parent"]);
										if (loginDetails == null)
										{
											Environment.ExitCode = 1;
										}
										else if (loginDetails.SoftwareComponents != null)
										{
											uiComponents = loginDetails.SoftwareComponents;
											// try to persist to file
											try
											{
												m.WaitOne();
												// Creates the folder if needed so the write below
												// has somewhere to go.
												System.IO.Directory.CreateDirectory(SharedUtils.GetLocalUserDataPath(CalderaApplication.Rtd));
												// One component per line, which the check-only
												// branch reads back with ReadAllLines.
												System.IO.File.WriteAllLines(path, loginDetails.SoftwareComponents);
												m.ReleaseMutex();
											}
											catch (Exception)
											{
												// just ignore...
											}
										}
									}
									// Both modes end here; when no components were found nothing
									// is printed.
									if (uiComponents != null)
									{
										foreach (string component in uiComponents)
										{
											Console.WriteLine(component);
										}
									}
								}
							}
							else
							{
								// With none of the switches, exactly one argument is treated as a
								// file to open; any other count shows the usage text.
								if (args.Length == 1)
								{
									command = new SocketOpenFileCommand(args[0]);
								}
								else
								{
									StringBuilder msg = new StringBuilder();
									msg.AppendLine("Caldera.Desktop.ShellHandler");
									msg.AppendLine("Copyright (c) 2010-2013 Caldera Group. All rights reserved.");
									msg.AppendLine();
									msg.AppendLine("Caldera.Desktop.ShellHandler [workbook] [/red:redcode] [/businessLogicPath:application /parent:handle] [/softwareComponents] [/excelPlugInLogFile:processId /app:application]");
									log.Error(msg.ToString());

									MessageBox.Show(msg.ToString(), "Caldera ShellHandler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
								}
							}
						}
					}
				}

				if (command != null)
				{
					ServerUtils.ExecuteDesktopCommand(command);
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString(), "Caldera ShellHandler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Records the application in the app domain, turns the parent argument into a window
		/// handle for the factory and returns the factory's result, which may be null.
		/// </summary>
		private static ILoginDetails Login(CalderaApplication app, string parent)
		{
			ILoginDetails loginDetails = null;

			AppDomain.CurrentDomain.SetData("bootstrap:application", app.ToString());

			// The parent must be a decimal integer, e.g. "65552" gives handle 65552; an empty
			// value gives IntPtr.Zero.
			IntPtr hWnd = !string.IsNullOrEmpty(parent) ? new IntPtr(int.Parse(parent)) : IntPtr.Zero;
			using (RtdLoginFactory f = new RtdLoginFactory())
			{
				loginDetails = f.Login(app, hWnd, false);
			}

			return loginDetails;
		}

		/// <summary>
		/// Replaces the appenders BasicConfigurator installed with one rolling file at
		/// SharedUtils.ShellHandlerLogFile and sets the Caldera logger to INFO.
		/// </summary>
		static void ConfigureLog4Net()
		{
			log4net.Config.BasicConfigurator.Configure();

			RollingFileAppender rollingFileAppender = new RollingFileAppender();
			rollingFileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
			// With one backup at most two files exist: the current log and one rolled copy of up
			// to 1 MB.
			rollingFileAppender.MaxSizeRollBackups = 1;
			rollingFileAppender.MaximumFileSize = "1Mb";
			rollingFileAppender.Name = "LogFileAppender";
			rollingFileAppender.File = SharedUtils.ShellHandlerLogFile;
			rollingFileAppender.AppendToFile = true;

			PatternLayout logLayout = new PatternLayout();
			logLayout.ConversionPattern = "%date [%thread] %-5level %logger - %message%newline";
			// The header time is taken once, when logging is configured.
			logLayout.Header = string.Format("[Header, Start:{0:yyyy-MM-dd HH:mm:ss}]\r\n", DateTime.Now);
			logLayout.Footer = "[Footer]\r\n";
			// ActivateOptions runs on the layout and then the appender after their properties are
			// set, so the settings take effect.
			logLayout.ActivateOptions();
			rollingFileAppender.Layout = logLayout;
			rollingFileAppender.ActivateOptions();

			Hierarchy hierarchy = LogManager.GetRepository() as Hierarchy;
			// Removing the console appender from BasicConfigurator leaves the file as the only
			// output.
			hierarchy.Root.RemoveAllAppenders();
			hierarchy.Root.AddAppender(rollingFileAppender);

			Logger l = LogManager.GetLogger("Caldera").Logger as Logger;
			l.Level = l.Hierarchy.LevelMap["INFO"];
		}
	}
}
