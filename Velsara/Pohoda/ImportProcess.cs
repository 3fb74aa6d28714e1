/*
 * Runs an import in an external accounting program and reports the outcome. Run writes an INI
 * settings file and a batch script into a per-user folder. It then starts the program with /XML
 * arguments that name the user, the password and that settings file. When the process exits, each
 * response file is checked by OutputFileValidator, and the results are gathered into one
 * ImportCompletedEventArgs that is passed to Complet. Separately, the static UpdateListsFromDb
 * fills static lists and the default currency from the program's database; these are shared by all
 * instances.
 */
using Doklad.PCL.Shared.Resources;
using Velsara.Pohoda.XML.Doklad;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Doklad.PCL.Shared;
using Doklad.PCL.Shared.GlobalConstants;
using Velsara.Helpers;

namespace Velsara.Pohoda
{
    public class ImportProcess
    {
        /// <summary>
        /// Folder under the local application data folder that holds the settings file, the run
        /// script and both temporary folders.
        /// </summary>
        private const string ApplicationDirectory = "IDP Pohoda";
        /// <summary>
        /// The {0} slot takes the database file path; the password part is left empty.
        /// </summary>
        private const string ConnectionString = @"Provider=Microsoft.ACE.OLEDB.12.0;data source={0};Jet OLEDB:Database Password=";
        /// <summary>
        /// Shared by the static loaders; it is valid only between Open and Close inside
        /// UpdateListsFromDb.
        /// </summary>
        private static OleDbConnection con;
        private static string defaultCurrencyPohoda;
        private readonly string pohodaPath;
        /// <summary>
        /// Invoked once the launched process has exited and its response files have been read.
        /// </summary>
        public event CompletEvent Complet;
        private string user = string.Empty;
        private string password = string.Empty;

        /// <summary>
        /// Reading an empty list reseeds it with the placeholder entry, so a non-null list read
        /// through this getter is never empty.
        /// </summary>
        public static List<Accounting> AccountingList
        {
            get
            {
                if(accountingList.Count == 0)
                    ClearAccountingList();

                return accountingList;
            }
            set
            {
                accountingList = value;
            }
        }

        private static List<Accounting> accountingList = new List<Accounting>();

        /// <summary>
        /// Applies the same reseeding rule as AccountingList. The backing list is also a public
        /// field, and changes made through it bypass that check.
        /// </summary>
        public static List<ClassificationVAT> ClassificationVATList
        {
            get
            {
                if (ClassificationVatList.Count == 0)
                    ClearClassificationVATList();

                return ClassificationVatList;
            }
            set
            {
                ClassificationVatList = value;
            }
        }

        public static List<ClassificationVAT> ClassificationVatList = new List<ClassificationVAT>();

        /// <summary>
        /// Falls back to "CZK" while no non-empty value is stored, including when the loader stored
        /// an empty string for a null column.
        /// </summary>
        public static string DefaultCurrencyPohoda
        {
            get
            {
                return !string.IsNullOrEmpty(defaultCurrencyPohoda) ? defaultCurrencyPohoda : "CZK";
            }

            set
            {
                defaultCurrencyPohoda = value;
            }
        }

        public static string PohodaAcounting => new FakturaPohoda().Accounting;

        public static string PohodaDBFileName =>  $"(vase_ic)_{DateTime.Now.Year}.mdb";

        public static string DefaultPohodaPath
        {
            get
            {
                var defaultPohodaPathDirectory = string.Empty;

                if (Environment.Is64BitOperatingSystem)
                {
                    defaultPohodaPathDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                }
                else
                {
                    defaultPohodaPathDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                }

                return $"{defaultPohodaPathDirectory}\\VELSARA\\Pohoda\\Pohoda.exe";
            }
        }

        public static string InputTemporaryFolder => Path.Combine(ApplicationDirectoryPath, "InputTemp");

        public static string OutputTemporaryFolder => Path.Combine(ApplicationDirectoryPath, "OutputTemp");

        public static string DefaultUser => "Admin";

        public static string ApplicationDirectoryPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationDirectory);

        public string SettingsFile => Path.Combine(ApplicationDirectoryPath, "ImportSettings.ini");

        /// <summary>
        /// Registers the code-pages encoding provider, so that legacy code-page encodings become
        /// available to Encoding lookups in this process.
        /// </summary>
        public ImportProcess(string pohodaPath)
        {
            this.pohodaPath = pohodaPath;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Builds an instance with the credentials and callback, then starts the import. Nothing is
        /// returned; the outcome arrives later through callback.
        /// </summary>
        public static void Run(string pohodaUserName, string pohodaPassword, string dbFileName, string pohodaPath, CompletEvent callback)
        {
            new ImportProcess(pohodaPath)
            {
                Complet = callback,
                password = pohodaPassword,
                user = pohodaUserName
            }.Run(dbFileName);
        }

        public void Run(string dbFileName)
        {
            // Both files are written before the start, because the arguments point the program at
            // SettingsFile. The script is only written here and is not executed.
            CreateIniFile(dbFileName);
            CreateRunScript(pohodaPath);

            try
            {
                var process = CreateProcess();
                var processArguments = GetProcessArguments(user, password);
                process.StartInfo.Arguments = processArguments;

                // Start returns without waiting; results are handled in the Exited handler that
                // CreateProcess attached.
                process.Start();
            }
            catch(Exception e)
            {
                // Any start failure is rethrown as a plain Exception that carries only the
                // original message, not the original exception type.
                throw new Exception("Chyba spouštění importu do pohody." + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// User "Admin" and password "x" yield /XML "Admin" "x" "&lt;settings path&gt;", with each
        /// value in double quotes.
        /// </summary>
        private string GetProcessArguments(string user, string password) => ConvertEncoding($"/XML \"{user}\" \"{password}\" \"{SettingsFile}\"");

        /// <summary>
        /// Encodes the text to DefaultEncoding bytes and decodes them again. Characters that
        /// encoding cannot represent are therefore replaced by its fallback before the string
        /// reaches the process.
        /// </summary>
        private string ConvertEncoding(string unicodeString)
        {
              var targetEncoding = ApplicationConstants.DefaultEncoding;
              var sourceEncodingInUnicode = Encoding.Unicode;
     
              var temp = sourceEncodingInUnicode.GetBytes(unicodeString);
              var result = Encoding.Convert(sourceEncodingInUnicode, targetEncoding, temp);   
              var chars = new char[targetEncoding.GetCharCount(result, 0, result.Length)];
                     targetEncoding.GetChars(result, 0, result.Length, chars, 0);   
     
              return new string(chars);
        }

        /// <summary>
        /// Starts the program with no arguments. Because CreateProcess attaches the Exited handler,
        /// closing the program still triggers response processing and the Complet callback.
        /// </summary>
        public void Open()
        {
            try
            {
                var process = CreateProcess();
                process.Start();
            }
            catch(Exception e)
            {
                throw new Exception("Chyba spouštění Pohody." + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Refreshes the static lists and the default currency from the given database file. The
        /// connection is closed in finally, even when a loader throws.
        /// </summary>
        public static void UpdateListsFromDb(string dbPath)
        {
            try
            {
                if (!File.Exists(dbPath))
                    throw new Exception(string.Format("Databázový soubor '{0}' systému pohoda nebyl nalezen.", dbPath));

                con = new OleDbConnection(string.Format(ConnectionString, dbPath));
                con.Open();

                LoadAccountingDanovaEvidence();
                LoadClassificationVAT();
                LoadDefaultCurrency();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Ex: " + ex);
                throw ex;
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
        }

        private static void LoadAccountingDanovaEvidence()
        {
            // Reads columns by position: 3 is the agenda id, which must be an int or the cast
            // throws; 4 is the key and 5 the name. The as string casts turn database nulls into
            // null.
            var command = new OleDbCommand("SELECT * from sAnalytika", con);
            OleDbDataReader reader = command.ExecuteReader();

            // Resets the list to the placeholder first, so the loaded rows follow it and reads
            // inside the loop never reseed.
            ClearAccountingList();
            while (reader.Read())
            {
                AccountingList.Add(new Accounting
                {
                    PokladniAgendaId = (int)reader.GetValue(3),
                    Key = reader.GetValue(4) as string,
                    Name = reader.GetValue(5) as string
                });
            }
        }

        private static void LoadClassificationVAT()
        {
            var command = new OleDbCommand("SELECT * from sDPH", con);
            OleDbDataReader reader = command.ExecuteReader();

            ClearClassificationVATList();
            while (reader.Read())
            {
                // Columns 3 and 8 must hold booleans and column 6 an int; a database null in any
                // of them makes its cast throw.
                ClassificationVATList.Add(new ClassificationVAT
                {
                    IsExpense = (bool) reader.GetValue(3),
                    Key = reader.GetValue(4) as string,
                    Name = reader.GetValue(5) as string,
                    TypeId = (int)reader.GetValue(6),
                    IsActive = (bool)reader.GetValue(8)
                });
            }
        }

        private static void LoadDefaultCurrency()
        {
            // If several rows match, the last one read wins; if none match, the previous value is
            // kept.
            var command = new OleDbCommand("SELECT * from sPlatidla WHERE Vychozi = -1", con);
            OleDbDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                // A null column stores an empty string, which DefaultCurrencyPohoda then reads
                // back as "CZK".
                DefaultCurrencyPohoda = reader.GetValue(2) as string ?? string.Empty;
            }
        }

        /// <summary>
        /// Leaves a single placeholder entry with an empty key, the name "Nepoužívat" and the
        /// VydaneFaktury agenda id.
        /// </summary>
        private static void ClearAccountingList()
        {
            accountingList.Clear();
            accountingList.Add(new Accounting
            {
                PokladniAgendaId = (int)Accounting.PokladniAgenda.VydaneFaktury,
                Key = "",
                Name = "Nepoužívat"
            });
        }

        /// <summary>
        /// Leaves a single placeholder VAT row with an empty key, TypeId -1, active and not an
        /// expense.
        /// </summary>
        private static void ClearClassificationVATList()
        {
            ClassificationVatList.Clear();
            ClassificationVatList.Add(new ClassificationVAT
            {
                IsExpense = false,
                Key = "",
                Name = "Nepoužívat",
                TypeId = -1,
                IsActive = true
            });
        }

        /// <summary>
        /// Writes the [XML] section: the input and response folders, the database file name with
        /// its directory stripped, duplicity checking on and the XML response format.
        /// </summary>
        private void CreateIniFile(string dbFileName)
        {
            StringBuilder prikaz = new StringBuilder("[XML]" + Environment.NewLine);

            prikaz.AppendLine(
                String.Format("input_dir={0}",
                    InputTemporaryFolder));

            prikaz.AppendLine(
                String.Format("response_dir={0}",
                    OutputTemporaryFolder));

            prikaz.AppendLine(
                String.Format("database={0}",
                    Path.GetFileName(dbFileName)));

            //--Příkaz zda má docházet ke kontrole duplicit 1 - kontrola, 0 - nekontrolovat
            prikaz.AppendLine("check_duplicity=1");

            //--Příkaz používaný pro zvolení formátu dokumentu v odpovědi. 1 - html, 0 - xml
            prikaz.AppendLine("format_output=0");

            //-- Příkaz, který definuje název transformačního souboru pro XSL 
            //-- transformaci importovaného souboru. Soubor se načítá z adresáře 
            //-- definovaném klíčem input_dir.
            prikaz.AppendLine("XSLT_input=");

            //-- Příkaz, který definuje název transformačního souboru pro XSL 
            //-- transformaci odpovědi při formátu dokumentu xml. Soubor se 
            //-- načítá z adresáře definovaném klíčem input_dir.
            //-- pokud je format_output.0 tak je automaticky a nemusí se dát.
            prikaz.AppendLine("XSLT_output=");

            // Passing false overwrites any existing file. It is written in DefaultEncoding, the
            // same encoding used for the arguments.
            using(StreamWriter streamWriter = new StreamWriter(SettingsFile, false, ApplicationConstants.DefaultEncoding))
            {
                streamWriter.Write(prikaz.ToString());
            }
        }

        /// <summary>
        /// Writes run.bat next to the settings file. There %~1 and %~2 take the batch file's first
        /// two arguments, with surrounding quotes removed, as user and password.
        /// </summary>
        private void CreateRunScript(string fileName)
        {
            var fileContent = new StringBuilder(string.Empty);
            fileContent.AppendLine($"\"{pohodaPath}\" {GetProcessArguments("%~1", "%~2")}");

            var path = Path.GetDirectoryName(SettingsFile) + "/run.bat";
            using (StreamWriter streamWriter = new StreamWriter(path, false, ApplicationConstants.DefaultEncoding))
            {
                streamWriter.Write(fileContent.ToString());
            }
        }

        private Process CreateProcess()
        {
            var process = new Process();
            process.Exited += async (sender, args) => { await Process_ExitedAsync(sender, args); };
            // Exited never fires unless EnableRaisingEvents is true.
            process.EnableRaisingEvents = true;
            process.StartInfo.FileName = pohodaPath;
            process.StartInfo.UseShellExecute = true;

            return process;
        }

        private async Task Process_ExitedAsync(object sender, EventArgs e)
        {
            var eventArgs = new ImportCompletedEventArgs();
            var outputDirectory = new DirectoryInfo(OutputTemporaryFolder);
            var results = new List<bool>();

            // Each file currently in the folder is processed, whatever run produced it, in
            // file-system enumeration order.
            foreach (var file in outputDirectory.EnumerateFiles())
            {
                try
                {
                    var result = await this.ProcessResponseDocument(eventArgs, file);
                    results.Add(result);
                }
                catch (Exception)
                {
                    // A file that throws during validation replaces any messages already gathered
                    // for its document number with one generic error.
                    var documentNumber = FileNameHelper.GetDocumentNumberFromInvoice(file.Name);
                    eventArgs.ImportErrorMessages[documentNumber] = new HashSet<string> { SharedResources.OutputDocumentProcessingError };
                    results.Add(false);
                }
            }

            // Any failure gives Fail, all successes give Sucess, and an empty folder gives
            // NoSetted; for example, results true, false, true yield Fail.
            eventArgs.Status = results.Any()
                ? results.All(x => x)
                    ? ImportResultStatus.Sucess
                    : ImportResultStatus.Fail
                : ImportResultStatus.NoSetted;

            Complet?.Invoke(eventArgs);
        }

        private async Task<bool> ProcessResponseDocument(ImportCompletedEventArgs eventArgs, FileInfo file)
        {
            var validator = new OutputFileValidator();
            // The document number comes from the file name, so response files for the same invoice
            // share one error set.
            var documentNumber = FileNameHelper.GetDocumentNumberFromInvoice(file.Name);

            var (success, messages) = await validator.ValidateFileAsync(file.FullName);

            if (success)
            {
                eventArgs.ExportedInvoiceDocumentNumbers.Add(documentNumber);
            }

            // Messages merge into one set per document number, so a repeated note is stored once;
            // a failure with null messages adds no entry.
            if (!success && messages != null)
            {
                if (!eventArgs.ImportErrorMessages.ContainsKey(documentNumber))
                {
                    eventArgs.ImportErrorMessages[documentNumber] = new HashSet<string>();
                }

                foreach (var message in messages)
                {
                    eventArgs.ImportErrorMessages[documentNumber].Add(message);
                }
            }

            return success;
        }
    }
}
