/*
 * Loads the main window. It reads each setting from the colposcopy.conf XML file into fields.
 * Wherever a key is missing, it writes a default into the file and usually uses that default for
 * the session, so configuration files from older releases are brought up to date in place. When
 * the file is missing or unreadable, createXmlConfFile writes a complete new one. After the
 * settings, FormConfigureDB confirms the database connection, a CDbAgent is created,
 * updateDbSchema adds missing tables and columns, login runs, the reminder and patient grids are
 * laid out, and the signature and license are checked. If the database form fails, the run ends at
 * Environment.Exit before m_dbAgent is used, and errors not handled locally reach one outer
 * handler that shows the exception and exits.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DbAgent;

namespace Colposcopy
{
    public partial class Mainform : Form
    {
        /// <summary>
        /// Form Load handler. The result of each read is judged by configFile's accessSucceeded,
        /// hresult and errorMessage, so each check has to follow the read it belongs to with no
        /// other read in between.
        /// </summary>
        private void Mainform_Load(object sender, EventArgs e)
        {
            // Any exception not caught by an inner handler reaches the catch at the end, which
            // shows it and exits. This includes a setting that fails to convert and a grid column
            // name that does not exist.
            try
            {

                // The value is thrown away; this read only tests whether MainLocation exists. A
                // failure with hresult -2147467261, which the message treats as a file older than
                // 9.0.24, adds the key with "0,0". Other failure codes are not handled here.
                ConfigureFile.read("/colposcopy/config/MainLocation");
                if (!configFile.accessSucceeded)
                    if (configFile.hresult == -2147467261)
                    {
                        // The message starts with the error text from the failed read and tells
                        // the user the file is being upgraded.
                        MessageBox.Show(configFile.errorMessage +
                                        "\n\ncolposcopy.conf file was Version<9.0.24\n\nS/W will automatic updated to save MainLocation ");
                        // If the key cannot be added, the whole file is rewritten with defaults;
                        // if even that fails, the application closes.
                        if (!configFile.create("/colposcopy/config", "MainLocation", "0,0"))
                        {
                            MessageBox.Show(configFile.errorMessage +
                                            "\n\ncolposcopy.conf file had something wrong\n\nS/W will automatic created file");
                            // Application.Exit closes the windows but does not leave this method,
                            // so the return after it keeps the steps below from running.
                            if (!createXmlConfFile(configFile.XmlFileNamePath)) { Application.Exit(); return; }
                        }
                    }

                // Read again now that the key exists in the normal case; the stored text has the
                // form "x,y", as in the "0,0" default.
                Point savedLocation = ConvertToDrawingPoint(configFile.read("/colposcopy/config/MainLocation"));

                // The rectangle pairs the saved corner with the form's current size, so the test
                // below sees the whole window area rather than a single point.
                var savedBounds = new Rectangle(savedLocation, Size);

                // Example: a location of (2500,100) saved while a second monitor was attached
                // gives a rectangle lying right of every working area on a machine that now has
                // one 1920-pixel-wide screen. The window then falls back to (0,0). A window that
                // overlaps any screen even partly keeps its place.
                if (!IsRectVisibleOnAnyScreen(savedBounds))
                    savedLocation = new Point(0, 0);

                // Manual placement makes the form honour Location instead of a default position.
                // Because the window is then maximized, the location mainly decides which screen
                // it fills.
                StartPosition = FormStartPosition.Manual;
                Location = savedLocation;
                WindowState = FormWindowState.Maximized;
                showLogo(true);
                PicWait.Visible = false;

                
                //v.7.1.7
                m_server = ConfigureFile.read("/colposcopy/config/server");
            
                // A failed server read is the main check for a missing or broken file. Not found
                // leads to a new file, and the two other codes are treated as corruption and also
                // lead to a new file. Any other failure code goes on with the values as read.
                if (!ConfigureFile.accessSucceeded)
                {
                    if (ConfigureFile.hresult == -2147024894) //ERROR_FILE_NOT_FOUND
                    {
                        MessageBox.Show(ConfigureFile.errorMessage +
                                        "\n\ncolposcopy.conf file was not founded\n\nS/W will automatic created file");
                        // The file cannot be written, so nothing further can be configured and the
                        // load stops here.
                        if (!createXmlConfFile(ConfigureFile.XmlFileNamePath))
                        {
                            MessageBox.Show("Could not create colposcopy.conf, please consult our service ");
                            Application.Exit();
                            return;
                        }
                    }
                    else if (ConfigureFile.hresult == -2147467261 | ConfigureFile.hresult == -2146232000)
                    {
                        // Same recovery as the not-found case: a new file with default values is
                        // saved over the broken one.
                        MessageBox.Show(ConfigureFile.errorMessage +
                                        "\n\ncolposcopy.conf file was corrupted\n\nS/W will automatic created new one");
                        if (!createXmlConfFile(ConfigureFile.XmlFileNamePath))
                        {
                            MessageBox.Show("Could not create colposcopy.conf, please consult our service ");
                            Application.Exit();
                            return;
                        }
                    }
                }

                // These three, with m_server, are only starting values; when the database form
                // accepts a connection, its values replace them.
                m_login = ConfigureFile.read("/colposcopy/config/login");
                m_password = ConfigureFile.read("/colposcopy/config/password");
                m_sqlServiceName = ConfigureFile.read("/colposcopy/config/sqlServiceName");
                
                //v.7.6v
                if (!configFile.accessSucceeded)
                {
                    // The status is that of the sqlServiceName read just above. The default
                    // service name is written into the file only; m_sqlServiceName keeps what the
                    // read returned for this session.
                    MessageBox.Show(configFile.errorMessage +
                                    "\ncolposcopy.conf file was old version, no sqlServiceName config!\nS/W will automatic updated");
                    if (!configFile.create("/colposcopy/config", "sqlServiceName", "MSSQL$NORNEVAN"))
                        MessageBox.Show(configFile.errorMessage);
                }

                
                // Numeric settings are stored as text and converted by ConvertToInt32; a rebuilt
                // file gives "600" for reclimit and "0" for the six picture sizes.
                installUnit_id = ConvertToInt32(ConfigureFile.read("/colposcopy/config/unitid"));
                recLimit = ConvertToInt32(ConfigureFile.read("/colposcopy/config/reclimit"));
                picWidth = ConvertToInt32(ConfigureFile.read("/colposcopy/config/picwidth"));
                picHeight = ConvertToInt32(ConfigureFile.read("/colposcopy/config/picheight"));
                p9W = ConvertToInt32(ConfigureFile.read("/colposcopy/config/p9width"));
                p9H = ConvertToInt32(ConfigureFile.read("/colposcopy/config/p9height"));
                pBigW = ConvertToInt32(ConfigureFile.read("/colposcopy/config/pbigwidth"));
                pBigH = ConvertToInt32(ConfigureFile.read("/colposcopy/config/pbigheight"));

                m_capture = ConfigureFile.read("/colposcopy/config/capture");
                // An empty capture setting, which is the default in a rebuilt file, falls back to
                // a capture folder inside Application.StartupPath.
                if (m_capture == "") m_capture = Application.StartupPath + "\\capture";
                // Convert.ToBoolean accepts only "True" or "False" in any letter case. Any other
                // text, including an empty value, throws FormatException and ends the load through
                // the outer handler.
                bEnableFoot = Convert.ToBoolean(ConfigureFile.read("/colposcopy/config/enablefoot"));
                m_footName = ConfigureFile.read("/colposcopy/config/footname");
                
                //v.7.2.4 DCM Gateway
                localAe = ConfigureFile.read("/colposcopy/config/localAe");
                

                
                // The localAe read decides for the whole DICOM group. When it fails, targetAe,
                // pacsHost and pacsPort are created with defaults too; when it succeeds, those
                // three are read as they stand with no check of their own.
                if (!configFile.accessSucceeded)
                {
                    MessageBox.Show(configFile.errorMessage +
                                    "\ncolposcopy.conf file was old version, no DCM config!\nS/W will automatic updated");
                    
                    //v.7.2.5
                    if (!configFile.create("/colposcopy/config", "localAe", "MyAeTitle"))
                        MessageBox.Show(configFile.errorMessage);
                    // Each field is set to its default whether or not create succeeded, so the
                    // session runs with working values even when the file cannot be updated.
                    localAe = "MyAeTitle";

                    if (!configFile.create("/colposcopy/config", "targetAe", "NorneVanAe"))
                        MessageBox.Show(configFile.errorMessage);
                    targetAe = "NorneVanAe";

                    if (!configFile.create("/colposcopy/config", "pacsHost", "localhost"))
                        MessageBox.Show(configFile.errorMessage);
                    pacsHost = "localhost";

                    if (!configFile.create("/colposcopy/config", "pacsPort", "4343"))
                        MessageBox.Show(configFile.errorMessage);
                    pacsPort = "4343";

                }
                else
                {
                    targetAe = configFile.read("/colposcopy/config/targetAe");
                    pacsHost = configFile.read("/colposcopy/config/pacsHost");
                    pacsPort = configFile.read("/colposcopy/config/pacsPort");

                }
            
            //v.7.2.5 DCM
                modality = configFile.read("/colposcopy/config/modality");
                // Same pattern for modality: a missing key is added as "US" and that value is used
                // at once.
                if (!configFile.accessSucceeded)
                {
                    MessageBox.Show(configFile.errorMessage +
                                    "\ncolposcopy.conf file was old version, no Modality config!\nS/W will automatic updated");
                    if (!configFile.create("/colposcopy/config", "modality", "US"))
                        MessageBox.Show(configFile.errorMessage);
                    modality = "US";

                }

            accNumPrefix = configFile.read("/colposcopy/config/AccNumPrefix");
                // An absent prefix becomes "CP" both in the file and for this session.
                if (!configFile.accessSucceeded)
                {
                    MessageBox.Show(configFile.errorMessage +
                                    "\ncolposcopy.conf file was old version, no AccNumPreFix config!\nS/W will automatic updated");
                    if (!configFile.create("/colposcopy/config", "AccNumPrefix", "CP"))
                        MessageBox.Show(configFile.errorMessage);
                    accNumPrefix = "CP";
                }
            
            //v.7.3.0
                MwlLocalAe =  configFile.read("/colposcopy/config/MwlLocalAe");
                // MwlLocalAe stands for all eight worklist keys. When it is missing, every one of
                // them is created with a default and assigned. When it is present, the other seven
                // are read with no per-key check, so a file holding MwlLocalAe but lacking a later
                // key gets no default for that key here.
                if (!configFile.accessSucceeded)
                {
                    MessageBox.Show(configFile.errorMessage +
                                    "\ncolposcopy.conf file was old version, no MwlLocalAe config!\nS/W will automatic updated");
                    //MwlLocalAe
                    if (!configFile.create("/colposcopy/config", "MwlLocalAe", "DSRSVC"))
                        MessageBox.Show(configFile.errorMessage);
                    MwlLocalAe = "DSRSVC";
                   

                    //MwlTargetAe
                    if (!configFile.create("/colposcopy/config", "MwlTargetAe", "TargetAe"))
                        MessageBox.Show(configFile.errorMessage);
                    MwlTargetAe = "TargetAe";
                    

                    //MwlHost
                    if (!configFile.create("/colposcopy/config", "MwlHost", "localhost"))
                        MessageBox.Show(configFile.errorMessage);
                    MwlHost = "localhost";
                    

                    //MwlPort
                    if (!configFile.create("/colposcopy/config", "MwlPort", "104"))
                        MessageBox.Show(configFile.errorMessage);
                    // The port is kept as text, like pacsPort above.
                    MwlPort = "104";
                    

                    //MwlModality
                    if (!configFile.create("/colposcopy/config", "MwlModality", "US"))
                        MessageBox.Show(configFile.errorMessage);
                    MwlModality = "US";
                    

                    //MwlDateFormat
                    if (!configFile.create("/colposcopy/config", "MwlDateFormat", "yyyy-MM-dd"))
                        MessageBox.Show(configFile.errorMessage);
                    // A .NET custom date format string; the same text goes to the file and to the
                    // field.
                    mwlDateFormat = "yyyy-MM-dd";
                   

                    //MwlNameSeperator
                    if (!configFile.create("/colposcopy/config", "MwlNameSeperator", "^"))
                        MessageBox.Show(configFile.errorMessage);
                    // The separator is the same "^" that appears between the letters of the name
                    // format default "I^N^S" set further down.
                    mwlNameSeperator = "^";
                   

                    //MwlCulture
                    if (!configFile.create("/colposcopy/config", "MwlCulture", "th-TH"))
                        MessageBox.Show(configFile.errorMessage);
                    // A .NET culture name, written to the file and used as is.
                    mwlCulture = "th-TH";
                }
                else
                {
                     MwlTargetAe =  configFile.read("/colposcopy/config/MwlTargetAe");
                    MwlHost =  configFile.read("/colposcopy/config/MwlHost");
                    MwlPort =  configFile.read("/colposcopy/config/MwlPort");
                    MwlModality =  configFile.read("/colposcopy/config/MwlModality");
                    mwlDateFormat =  configFile.read("/colposcopy/config/MwlDateFormat");
                    mwlNameSeperator =  configFile.read("/colposcopy/config/MwlNameSeperator");
                    mwlCulture =  configFile.read("/colposcopy/config/MwlCulture");
                
                }
                 mwlNameFormat =  configFile.read("/colposcopy/config/MwlNameFormat");
                // The name format has its own check, so it is added even to files that already
                // hold the other worklist keys. Unlike the other groups, no message is shown for
                // it.
                if (!configFile.accessSucceeded)
                {
                   
                    //MwlMameFormat
                    if (!configFile.create("/colposcopy/config", "MwlNameFormat", "I^N^S"))
                        MessageBox.Show(configFile.errorMessage);
                    mwlNameFormat = "I^N^S";
                }
            
            //v.9.0.0 Added External Capture PC
            string useInternal =  configFile.read("/colposcopy/config/UseInternalCapture");
                // A missing UseInternalCapture means none of the seven capture keys are assumed
                // present. All of them are written, and the fields take the same defaults: 1 for
                // the capture mode, empty command and folders, and the image extensions as a
                // comma-separated list.
                if (!configFile.accessSucceeded)
                {
                    MessageBox.Show(configFile.errorMessage +
                                    "\ncolposcopy.conf file was old verion, no External Capture config\nS/W will auto updated the file!");
                    if (!configFile.create("/colposcopy/config", "UseInternalCapture", "1"))
                        MessageBox.Show(configFile.errorMessage);

                    if (!configFile.create("/colposcopy/config", "ExeCommand", ""))
                        MessageBox.Show(configFile.errorMessage);

                    if (!configFile.create("/colposcopy/config", "ExeArguments", ""))
                        MessageBox.Show(configFile.errorMessage);

                    if (!configFile.create("/colposcopy/config", "WatchVdoFolder", ""))
                        MessageBox.Show(configFile.errorMessage);

                    if (!configFile.create("/colposcopy/config", "WatchImgFolder", ""))
                        MessageBox.Show(configFile.errorMessage);

                    if (!configFile.create("/colposcopy/config", "VideoFilter", @".*"))
                        MessageBox.Show(configFile.errorMessage);

                    if (!configFile.create("/colposcopy/config", "ImageFilter", @".bmp,.jpg,.jpeg,.gif,.tif,.tga"))
                        MessageBox.Show(configFile.errorMessage);

                    // The number 1 here matches the file value "1", the same number that "TRUE"
                    // maps to further down.
                    m_UserInternalCapture = 1;
                    m_ExeCommand = "";
                    m_ExeArguments = "";
                    m_WatchVdoFolder = "";
                    m_WatchImgFolder = "";
                    m_videoFilter = ".*";
                    m_ImageFilter = ".bmp,.jpg,.jpeg,.gif,.tif,.tga";
                }
                else
                {
                    // Older files may hold a boolean here, so the text is mapped to a number
                    // first. Example: "false" or "FALSE" becomes "2" and then 2, "True" becomes
                    // "1" and then 1, and "3" is parsed as 3.
                    if (useInternal.ToUpper() == "FALSE")
                        useInternal = "2";
                    else if (useInternal.ToUpper() == "TRUE")
                        useInternal = "1";
                    try {
                        // Text that is neither a boolean nor a number, such as an empty value,
                        // makes Convert.ToInt32 throw. The message is shown, m_UserInternalCapture
                        // keeps its earlier value, and loading goes on.
                        m_UserInternalCapture = Convert.ToInt32(useInternal);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    // Read directly, with no default when one of these keys is absent.
                    m_ExeCommand = configFile.read("/colposcopy/config/ExeCommand");
                    m_ExeArguments = configFile.read("/colposcopy/config/ExeArguments");
                    m_WatchVdoFolder = configFile.read("/colposcopy/config/WatchVdoFolder");
                    m_WatchImgFolder = configFile.read("/colposcopy/config/WatchImgFolder");
                    m_videoFilter = configFile.read("/colposcopy/config/VideoFilter");
                    m_ImageFilter = configFile.read("/colposcopy/config/ImageFilter");
                }

                //v.9.0.18
                ConfigureFile.read("/colposcopy/config/autoSqlService");
                // Only a missing key sets b_autoSqlService here. When the key exists, its value is
                // not read in this method, and the database form supplies the flag once it accepts
                // a connection.
                if (!ConfigureFile.accessSucceeded)
                {
                    MessageBox.Show(ConfigureFile.errorMessage +
                                    "\ncolposcopy.conf file was older than version V.9.0.17, no <autoSqlService> config!\nS/W will automatic updated");
                    if (!ConfigureFile.create("/colposcopy/config", "autoSqlService", "True"))
                        MessageBox.Show(ConfigureFile.errorMessage);

                    // The created key holds "True" and the field is set to match.
                    b_autoSqlService = true;
                }
                
                
                
                //v.9.0.20
                    configFile.read("/colposcopy/config/DetailSplit1");
                    
                    // DetailSplit1 stands for the whole set of layout keys checked together. A
                    // missing file is rebuilt, and the code that the message treats as a file
                    // older than 9.0.20 leads to creation of the full set. Other failure codes are
                    // passed over.
                    if (!configFile.accessSucceeded)
                    {
                        if (configFile.hresult == -2147024894) //ERROR_FILE_NOT_FOUND
                        {
                            MessageBox.Show(configFile.errorMessage +
                                            "\n\ncolposcopy.conf file was not founded\n\nS/W will automatic created file");
                            if (!createXmlConfFile(configFile.XmlFileNamePath)) { Application.Exit(); return; }
                        }
                        else if (configFile.hresult == -2147467261)
                        {
                            MessageBox.Show(configFile.errorMessage +
                                            "\n\ncolposcopy.conf file was Version<9.0.20\n\nS/W will automatic updated");

                            // keysCreated counts the keys created successfully. The success message
                            // appears only if all 33 creates succeed, so adding or removing a key here
                            // means changing the 33 as well.
                            int keysCreated = 0;
                            if (configFile.create("/colposcopy/config", "DetailSplit1", "0"))
                                keysCreated++;
                            else
                            {
                                // Only the first key gets an error message and a file rebuild.
                                // Failures on the other keys just leave keysCreated short, and the run of
                                // creates carries on either way.
                                MessageBox.Show(configFile.errorMessage +
                                                "\n\ncolposcopy.conf file had something wrong\n\nS/W will automatic created file");
                                // Trace: if creating DetailSplit1 fails but the rebuild succeeds,
                                // the remaining 32 creates still run. keysCreated can then reach
                                // at most 32, and the success message stays hidden.
                                if (!createXmlConfFile(configFile.XmlFileNamePath)) { Application.Exit(); return; }
                            }
                            if (configFile.create("/colposcopy/config", "DetailSplit2", "0"))
                                keysCreated++;                                                    

                            if (configFile.create("/colposcopy/config", "DetailWidth", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "DetailHeight", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "MainSplit1", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "MainSplit2", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "MainSplit3", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "MainSplit4", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "MainSplit5", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "MultiFilePac", "True"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "FixSplitPanel", "False"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "FormHeight", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "FormWidth", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "bShowFileName", "True"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "bShowHn", "True"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "bShowDateTime", "True"))
                            keysCreated++;

                            if (configFile.create("/colposcopy/config", "TextFontName", "Arial"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "TextFontSize", "20"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "TextFontStyle", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "DateColor", "Red"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "DateLeft", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "DateTop", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "FormPatientDatailLocation", "0,0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "FormCaptureLocation", "0,0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "FixCaptureFrame", "False"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "dbFormHeight", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "dbFormWidth", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "maxRow", "40"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "HideMwlPane", "False"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "MainSplit6", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "AddPatSize", "0,0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "AddPatV", "0"))
                                keysCreated++;

                            if (configFile.create("/colposcopy/config", "MainSplit7", "0"))
                                keysCreated++;

                            // Reached with 33 only when every create returned true.
                            if (keysCreated == 33){
                                MessageBox.Show("Success update Colposcopy.conf for V9.0.20");
                                }
                        }

                }
                
                //v.11.04   
                bAutoGenAccNum = ConvertToBoolean(configFile.read(@"/colposcopy/config/AutoGenAccNum"));
                bComboLogin =  ConvertToBoolean(configFile.read(@"/colposcopy/config/ComboLogin"));

                // The status checked is that of the ComboLogin read, the second of the two. When
                // it fails, both flags become true and both keys are written, whatever the
                // AutoGenAccNum read returned.
                if (!configFile.accessSucceeded)
                {
                    MessageBox.Show(configFile.errorMessage +
                                    "\ncolposcopy.conf file was old verion, no AutoGenAccNum and ComboLogin config\nS/W will auto updated the file!");
                    // Both defaults are set in memory before the keys are written, so the session
                    // uses them even if writing fails.
                    bAutoGenAccNum = true;

                    bComboLogin = true;
                    
                    if (!configFile.create("/colposcopy/config", "AutoGenAccNum", "True"))
                        MessageBox.Show(configFile.errorMessage);

                    if (!configFile.create("/colposcopy/config", "ComboLogin", "True"))
                        MessageBox.Show(configFile.errorMessage);

                }
                
                //11.0.19
                    headAlign = ConfigureFile.read(@"/colposcopy/config/HeadAlignment");
                    if (!configFile.accessSucceeded)
                    {
                    MessageBox.Show(configFile.errorMessage +
                                    "\ncolposcopy.conf file was old verion, no HeadAlignment config\nS/W will auto updated the file!");
                    // "Left" is both the file default and the value used for this session.
                    headAlign = "Left";
                    if (!configFile.create("/colposcopy/config", "HeadAlignment", "Left"))
                        MessageBox.Show(configFile.errorMessage);
                }
                


                // The menu ticks mirror the stored flags; the FixSplitPanel value is read a second
                // time so it can also be passed to fixSplit.
                mnuHideMwl.Checked = ConvertToBoolean(configFile.read(@"/colposcopy/config/HideMwlPane"));
                menuFixSplitPanel.Checked = ConvertToBoolean(configFile.read("/colposcopy/config/FixSplitPanel"));
                menuFixCaptureFrame.Checked = ConvertToBoolean(configFile.read("/colposcopy/config/FixCaptureFrame"));
                fixSplit(ConvertToBoolean(configFile.read("/colposcopy/config/FixSplitPanel")));

                // CheckDB receives configFile and this form. A false result marks the run for
                // exit, while a true one hands back connection values that replace those read from
                // the file. The dialog is closed and disposed on both paths.
                var formConfigureDB = new FormConfigureDB();
                formConfigureDB.StartPosition = FormStartPosition.CenterParent;
                if (!formConfigureDB.CheckDB(configFile,this))
                {
                    exitClick = true;
                }
                else
                {
                    // From here on, the values confirmed through the database form are used
                    // instead of those read from the file.
                    m_server = formConfigureDB.Server;
                    m_login = formConfigureDB.Login;
                    m_password = formConfigureDB.Password;
                    m_sqlServiceName = formConfigureDB.SqlServiceName;
                    b_autoSqlService = formConfigureDB.AutoSqlService;
                }
                formConfigureDB.Close();
                formConfigureDB.Dispose();


                // The server shown is the one chosen above, or the file value when the run is
                // about to exit.
                Text = Text + " - SQL Server Name: " + m_server;
                //v.7.1.7






                if (!exitClick)
                {
                    // The agent always opens the database named "Colposcopy" on the chosen server.
                    m_dbAgent = new CDbAgent(m_server, m_login, m_password, "Colposcopy");

                    // Showing and repainting now puts the main window on screen behind the schema
                    // messages and the login dialog that follow.
                    Show();
                    Refresh();

                    // Schema upgrades run before login and before any grid is laid out.
                    updateDbSchema();


                    login = new FormLogin();
                    logInProcess();
                }
                // exitClick is tested again after the login step.
                if (!exitClick)
                {
                    // Mono remakes a bound grid's generated columns when its handle is created,
                    // i.e. when the tab is first shown, dropping the layout set here: create it now.
                    IntPtr reminderHandle = dgReminderList.Handle;
                    // Columns are found by name. A name missing from the bound data gives a null
                    // column, and the outer handler then ends the load; HN and IdCard below are
                    // wrapped in their own handlers instead.
                    dgReminderList.Columns["Physician_id"].Visible = false;
                    dgReminderList.Columns["Initial"].Width = 60;
                    dgReminderList.Columns["Initial"].ReadOnly = true;
                    dgReminderList.Columns["FirstName"].Width = 140;
                    dgReminderList.Columns["FirstName"].HeaderText = "Name";
                    dgReminderList.Columns["FirstName"].ReadOnly = true;

                    dgReminderList.Columns["LastName"].Width = 140;
                    dgReminderList.Columns["LastName"].HeaderText = "Surname";
                    dgReminderList.Columns["LastName"].ReadOnly = true;

                    dgReminderList.Columns["Note"].Width = 255;
                    dgReminderList.Columns["Note"].ReadOnly = true;

                    dgReminderList.Columns["ReminderLog_id"].Visible = false;

                    dgReminderList.Columns["BirthDate"].Visible = false;

                    dgReminderList.Columns["Sex"].Visible = false;

                    dgReminderList.Columns["NoteDateTime"].Visible = false;
                    dgReminderList.Columns["Status_id"].Visible = false;

                    dgReminderList.Columns["DueDateTime"].Width = 80;
                    dgReminderList.Columns["DueDateTime"].ReadOnly = true;
                    dgReminderList.Columns["DueDateTime"].HeaderText = "Due Date";


                    
                    // The combo column shows StatusDes for each row while storing Status_id, tied
                    // to the row's status_id field through DataPropertyName.
                    var cboCol = new DataGridViewComboBoxColumn();
                    cboCol.CellTemplate = new LookupComboBoxCell(); // Mono's cell ignores DisplayMember and ValueMember
                    cboCol.HeaderText = "Status";
                    cboCol.Width = 100;
                    // Copy gives the column and the search box below separate tables, so the two
                    // do not share one bound table.
                    cboCol.DataSource = dsReminder.Tables["Status"].Copy();
                    cboCol.DisplayMember = "StatusDes";
                    cboCol.ValueMember = "Status_id";
                    cboCol.DropDownWidth = 100;
                    cboCol.FlatStyle = FlatStyle.Popup;
                    cboCol.DataPropertyName = "status_id";

                    // Added after the generated columns, so it appears at the right end of the
                    // grid.
                    dgReminderList.Columns.Add(cboCol);
                    

                    // The same status list feeds the search filter box.
                    cbSearchStatus.DataSource = dsReminder.Tables["Status"].Copy();
                    cbSearchStatus.DisplayMember = "StatusDes";
                    cbSearchStatus.ValueMember = "Status_id";


                    dgPatientList.Columns["Physician_id"].Visible = false;
                    dgPatientList.Columns["Initial"].Width = 60;
                    dgPatientList.Columns["FirstName"].Width = 200;
                    dgPatientList.Columns["FirstName"].HeaderText = "Name";
                    dgPatientList.Columns["LastName"].Width = 200;
                    dgPatientList.Columns["LastName"].HeaderText = "Surname";
                    dgPatientList.Columns["BirthDate"].HeaderText = "Birth Date";
                    dgPatientList.Columns["NumVisit"].HeaderText = "Total Visit";
                    dgPatientList.Columns["LastVisit"].HeaderText = "Last Visit";
                    dgPatientList.Columns["Patient_ID"].Visible = false;
                    dgPatientList.Columns["bEnableAuthCode"].Visible = false;
                    dgPatientList.Columns["PatientLog_ID"].Visible = false;
                    try
                    {
                        // A missing HN column, which the message links to an older database
                        // structure, only shows a warning, and loading continues.
                        dgPatientList.Columns["HN"].Width = 150;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message +
                                        "\nIf your SQL data had been used with V1.3.6,\nyou can not upgrade to V.1.3.7 without upgrading Database structure.\nPlease consult your S/W vendor.");
                       
                    }

                    //v.5.2.3
                    try
                    {
                        // A missing IdCard column triggers five schema changes, and their result
                        // texts are shown together. The patient list for physician_id is then
                        // reloaded so the new column appears. The width is set again outside any
                        // inner handler, so if the column is still missing, the outer handler ends
                        // the load.
                        dgPatientList.Columns["IdCard"].Width = 150;
                    }
                    catch
                    {
                        MessageBox.Show("NorneVan will add field name IdCard (National Id Number) in to SQL Database for V.5.2.3");
                        MessageBox.Show("1: " + m_dbAgent.Add_IdCard_patient() +
                                        "\n\r2: " + m_dbAgent.Add_IdCard_ViewPatientLog() +
                                        "\n\r3: " + m_dbAgent.Add_IdCard_UpdatePatient() +
                                        "\n\r4: " + m_dbAgent.Add_IdCard_ViewAllPatientLog() +
                                        "\r\n5: " + m_dbAgent.Add_IdCard_AddNewPatientAccount()
                            );

                        //reload patient list now
                        update_patientList(physician_id);

                        //set column width now
                        dgPatientList.Columns["IdCard"].Width = 150;
                    }

                    // m_version is what gets written to the database and shown in the title below.
                    m_version = _swVersion;

                    // checkLicense runs only after the signature passes. Either failure sets
                    // m_regStatus, opens the license dialog and then calls appExit.
                    if (!checkSignature())
                    {
                        showLogo(true);
                        m_regStatus = "The license.xml file is invalid or unregistered. Please contract your vendor.";
                        EventArgs ev = new System.EventArgs();
                        this.menuLicense_Click(this, ev);
                        appExit();
                    }
                    else if (!checkLicense())
                    {
                        m_regStatus = "The license is expired, please contract your vendor to renew the license";
                        showLogo(true);
                        EventArgs ev = new System.EventArgs();
                        menuLicense_Click(this, ev);
                        appExit();
                    }
                    else
                    {
                        m_regStatus =
                            "The license.xml file is a valid registed. You may backup license.xml file in the sefe place, for use in case of reintstalling an application.";
                    }
                }
                else
                {
                    // Environment.Exit ends the process at once, so the code below, which uses
                    // m_dbAgent, runs only when the database form succeeded.
                    Environment.Exit(0);
                }

                //v.5.1.0
                try
                {
                    // An older schema makes Update_version throw. The column is then added and
                    // resized and the update is tried again; a second failure goes to the outer
                    // handler.
                    m_dbAgent.Update_version(m_version);
                }
                catch
                {
                    MessageBox.Show("NorneVan will update new S/W version2.0.0 schema");
                    m_dbAgent.Add_VersionCollum_InstallOrganize();
                    m_dbAgent.Change_VersionCollumSize_InstallOrganize();
                    m_dbAgent.Update_version(m_version);
                }
                Text = Text + "-Registered Version: " + m_version;
                // Demo builds also show the expiry in the title.
                if (m_version.Contains("DEMO"))
                {
                    Text = Text + " Valid until: " + m_expire;
                }
                // The worklist pane is collapsed when DICOM is disabled or the user chose to hide
                // it; the non-short-circuit | evaluates both sides, which gives the same result
                // here.
                if (!enDcm | mnuHideMwl.Checked == true)
                {
                    splitContainer6.Panel1Collapsed = true;
                }
                // The hide option is offered only when DICOM is enabled, and the pane is
                // initialized only then.
                mnuHideMwl.Visible = enDcm;
                if (enDcm)
                {
                    initializeMwlPane();
                }

                //v.7.2.2 logfile
                //----udpate logfile path____                               
                try
                {
                    // The DICOM folder holds the event log and is created when absent.
                    if (!Directory.Exists(dicomFolder))
                    {
                        Directory.CreateDirectory(dicomFolder);
                    }
                    logFilePath = dicomFolder + @"\LogMessage.txt";
                    // The header is written only for a new file, so an existing log keeps its
                    // contents.
                    if (!File.Exists(logFilePath))
                    {                       
                        // File.Create returns an open stream. Disposing it closes the file before
                        // AppendText opens it again; otherwise the second open would fail on the
                        // still-held handle.
                        File.Create(logFilePath).Dispose();
                        using (var tw = File.AppendText(logFilePath))
                        {
                            tw.WriteLine("--------DateTime----------[HN]------------------[Event]------------------");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Without write rights, the load stops here after the form is already shown,
                    // and dbVersion is left unset.
                    MessageBox.Show(ex.Message + "\nYou may not have Administration right to create directory:" + dicomFolder + "\nPlease run NorneVan as Administrator right");
                    return;

                }
                // Reached only when the log file step succeeded.
                dbVersion = CheckDbVersion();
            }
            catch (Exception ex)
            {
                // The message holds the full exception text, including its stack trace.
                MessageBox.Show("Exception at main load: " + ex);
                Application.Exit();
            }

        }
        /// <summary>
        /// Labels the database by how it stores binary data, based on the agent's IsUsingVarBinary
        /// flag.
        /// </summary>
        string CheckDbVersion()
        {
            if(m_dbAgent.IsUsingVarBinary)
            {
                return "varBinType";
            }
            else
            {
                return "imageType";
            }
            
        }
        /// <summary>
        /// Brings the database schema up to date step by step. An exception from Get_tZoneType is
        /// taken to mean the table is missing, and each later upgrade runs only when its check on
        /// m_dbAgent returns false.
        /// </summary>
        void updateDbSchema()
        {
            try
            {
                // Used only as a probe; the returned data is not kept.
                m_dbAgent.Get_tZoneType();
            }
            catch
            {
                MessageBox.Show("NorneVan will add tZoneType table into current Database for V.5.2.0");
                // Each call returns text, and all ten results are joined into one message.
                MessageBox.Show("1: " + m_dbAgent.Create_tZoneTypeTable() +
                                "\n\r2: " + m_dbAgent.Add_SeenColumnToAssessment() +
                                "\n\r3: " + m_dbAgent.Add_tZoneTypeConstain1() +
                                "\n\r4: " + m_dbAgent.Add_tZoneTypeConstain2() +
                                "\r\n5: " + m_dbAgent.Add_tZoneTypeAddStoreProcedure() +
                                "\r\n6: " + m_dbAgent.Add_tZoneTypeDeleteStoreProcedure() +
                                "\r\n7: " + m_dbAgent.Add_tZoneTypeGetStoreProcedure() +
                                "\r\n8: " + m_dbAgent.Add_tZoneTypeUpdateStoreProcedure() +
                                "\r\n9: " + m_dbAgent.Alter_Add_ColpoAssessment() +
                                "\r\n10: " + m_dbAgent.Alter_Update_ColpoAssessment());

                // The three types are filled in through the DataSet, each row with 0 in its first
                // column, and Update_tZoneType writes them back.
                DataSet ds = m_dbAgent.Get_tZoneType();
                ds.Tables["TzoneType"].Rows.Add(new object[] { 0, "1:Completely ectocervical, fully visible, small or large." });
                ds.Tables["TzoneType"].Rows.Add(new object[] { 0, "2:Has endocervical component, fully visible, may have ectocervical component which may be small or large." });
                ds.Tables["TzoneType"].Rows.Add(new object[] { 0, "3:Has endocervical component, is not fully visible, may have ectocervical component which may be small or large." });
                m_dbAgent.Update_tZoneType(ds);
            }

            
            //v.7.0
            if (!m_dbAgent.CheckVersion7schema())
            {
                // Each check is independent, so a database that lacks several versions runs each
                // needed upgrade in the order listed.
                updateToVersion7();
            }
                //v.7.2.0
            if (!m_dbAgent.CheckVersion720schema())
            {            
                updateToVer720();
            }

            if (!m_dbAgent.CheckVersion9014schema())
            {
                updateTo904();
            }
                
            if (!m_dbAgent.CheckVersion1006schema())
            {
                updateTo1006();
            }
            if (!m_dbAgent.CheckVersion101schema())
            {
                updateTo1010();
            }
            if (!m_dbAgent.CheckVersion1104schema())
            {
                // Declining leaves the schema unchanged, so the check fails again and the question
                // returns on the next start.
                if (MessageBox.Show(
                    "NorneVan will update database to version 11.0.4\n1:user can add initial and sex for patient\n2: user can view physician Log History",
                    "WARINING", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    MessageBox.Show("--Version 11.0.4 user can add initial for patient--\n" +
                                    m_dbAgent.RevisedV1104_CreatInitialPatientTable() +
                                    "\n\n--Version 11.0.4 user can add Sex for patient--\n" +
                                    m_dbAgent.RevisedV1104_CreatSexPatientTable() +
                                    "\n\n--Version 11.0.4 user can view physician Log History--\n\n" +
                                    m_dbAgent.RevisedV1104_CreatePhysicianLogAndLogDetailTable());
                }

            }
 }


        /// <summary>
        /// Tests whether any part of r lies inside the working area of any attached screen.
        /// Example: r at (-500,0) and 800 wide reaches x=300, so it counts as visible on a screen
        /// starting at 0.
        /// </summary>
        private bool IsRectVisibleOnAnyScreen(Rectangle r)
        {
            foreach (Screen screen in Screen.AllScreens)
                if (screen.WorkingArea.IntersectsWith(r))
                    return true;
            return false;
        }

        /// <summary>
        /// Writes a new colposcopy.conf holding every key the program reads, with the defaults the
        /// start-up code gives them; the server is SQL Server's default instance on this machine (service
        /// MSSQLSERVER).
        /// Returns false when the file cannot be written.
        /// </summary>
        private bool createXmlConfFile(string path)
        {
            // Pairs of element name and text, where the row order is the order of the elements in
            // the file.
            string[,] keys =
            {
                { "server", "localhost" }, { "login", "sa" }, { "password", "" },
                { "sqlServiceName", "MSSQLSERVER" }, { "autoSqlService", "True" },
                { "unitid", "1" }, { "reclimit", "600" },
                { "picwidth", "0" }, { "picheight", "0" }, { "p9width", "0" }, { "p9height", "0" },
                { "pbigwidth", "0" }, { "pbigheight", "0" },
                { "capture", "" }, { "enablefoot", "True" }, { "footname", "" }, { "videodevice", "" },
                { "localAe", "MyAeTitle" }, { "targetAe", "TargetAe" }, { "pacsHost", "localhost" },
                { "pacsPort", "4343" }, { "modality", "US" }, { "AccNumPrefix", "CP" },
                { "MwlLocalAe", "DSRSVC" }, { "MwlTargetAe", "TargetAe" }, { "MwlHost", "localhost" },
                { "MwlPort", "104" }, { "MwlModality", "US" }, { "MwlDateFormat", "yyyy-MM-dd" },
                { "MwlNameSeperator", "^" }, { "MwlCulture", "th-TH" }, { "MwlNameFormat", "I^N^S" },
                { "UseInternalCapture", "1" }, { "ExeCommand", "" }, { "ExeArguments", "" },
                { "WatchVdoFolder", "" }, { "WatchImgFolder", "" }, { "VideoFilter", ".*" },
                { "ImageFilter", ".bmp,.jpg,.jpeg,.gif,.tif,.tga" },
                { "DetailSplit1", "0" }, { "DetailSplit2", "0" }, { "DetailWidth", "0" }, { "DetailHeight", "0" },
                { "MainSplit1", "0" }, { "MainSplit2", "0" }, { "MainSplit3", "0" }, { "MainSplit4", "0" },
                { "MainSplit5", "0" }, { "MultiFilePac", "True" }, { "FixSplitPanel", "False" },
                { "FormHeight", "0" }, { "FormWidth", "0" },
                { "bShowFileName", "True" }, { "bShowHn", "True" }, { "bShowDateTime", "True" },
                { "TextFontName", "Arial" }, { "TextFontSize", "20" }, { "TextFontStyle", "0" },
                { "DateColor", "Red" }, { "DateLeft", "0" }, { "DateTop", "0" },
                { "FormPatientDatailLocation", "0,0" }, { "FormCaptureLocation", "0,0" },
                { "FixCaptureFrame", "False" }, { "dbFormHeight", "0" }, { "dbFormWidth", "0" },
                { "maxRow", "40" }, { "HideMwlPane", "False" }, { "MainSplit6", "0" }, { "AddPatSize", "0,0" },
                { "AddPatV", "0" }, { "MainSplit7", "0" }, { "MainLocation", "0,0" },
                { "AutoGenAccNum", "True" }, { "ComboLogin", "True" }, { "HeadAlignment", "Left" }
            };
            try
            {
                var doc = new System.Xml.XmlDocument();
                // The document is a colposcopy root holding a config element, with one child
                // element per key, matching paths such as "/colposcopy/config/server" read at
                // start-up.
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
                // AppendChild returns the node it added, so the chain ends on the config element.
                var config = doc.AppendChild(doc.CreateElement("colposcopy")).AppendChild(doc.CreateElement("config"));
                for (int i = 0; i < keys.GetLength(0); i++)
                    config.AppendChild(doc.CreateElement(keys[i, 0])).InnerText = keys[i, 1];
                // Save replaces any existing file at path.
                doc.Save(path);
                return true;
            }
            catch
            {
                // Any error while building or saving, such as a missing folder or no write access,
                // gives false.
                return false;
            }
        }
    }

}
