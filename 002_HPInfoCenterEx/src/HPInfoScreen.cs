/*
 * Reads up to twelve launcher entries from the local machine registry and shows them as a grid of
 * buttons. Each entry gets an image button and a caption button, and clicking either one starts
 * the entry's program. Main first checks for another running instance with a named mutex and then
 * by counting processes with the same name. Only when neither check finds one does it call
 * GetContents to fill the static IconArray and its count, and then build the form, whose
 * constructor lays out buttons from those statics. Each button's Name holds its index as text,
 * which each mouse handler parses back to find its IconArray entry and its partner button.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using HPInfoCenterEx.Properties;
using Microsoft.Win32;		
using System.Threading;
using HPInfo;

public class HPInfoScreen : Form
{
    // Display IXVEVO Header
    PictureBox	Banner = new PictureBox();
    PictureBox	BttmImg = new PictureBox();
    ToolTip	ToolT = new ToolTip();
    /// <summary>
    /// These instance arrays are sized by ICONARRAY_MAXLNGTH, which is static and so is already 12
    /// when instance field initializers run, despite being declared below.
    /// </summary>
    Button[]	ButtonImgArray = new Button[ICONARRAY_MAXLNGTH];
    Button[]	ButtonTxtArray = new Button[ICONARRAY_MAXLNGTH];
    static int ICONARRAY_MAXLNGTH=12;
    static int MAX_ICON_IN_ROW =4;
    /// <summary>
    /// Static initializers run in text order, so ICONARRAY_MAXLNGTH must stay above this line;
    /// moved below it, the array would be created with length 0.
    /// </summary>
    static HPInfoIcon[] IconArray = new HPInfoIcon[ICONARRAY_MAXLNGTH];
    /// <summary>
    /// Set by GetContents before the form exists and read by the constructor's layout loop; it
    /// never exceeds ICONARRAY_MAXLNGTH.
    /// </summary>
    static int iFilledIconArraySize = 0;


    private IContainer components;

    [DllImport("user32.dll")]
    internal static extern bool SetForegroundWindow(IntPtr hWnd);
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
	
    /// <summary>
    /// Both Activated and Load are wired to HPInfoScreen_Load, so the restore and bring-to-front
    /// run on every activation, not just the first load.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // HPInfoScreen
        // 
        this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
        this.ClientSize = new System.Drawing.Size(292, 262);
        this.Name = "HPInfoScreen";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Form1";
        this.Activated+=new EventHandler(HPInfoScreen_Load);
        this.KeyDown += new KeyEventHandler(OnKeyDown);
        this.Load += new EventHandler(HPInfoScreen_Load);

        this.ResumeLayout(false);

    }

    /// <summary>
    /// Entry 0 is built even when no entries were found. In that case IconArray[0] is null, both
    /// attribute setters throw inside their try blocks, and the buttons are never added to
    /// Controls.
    /// </summary>
    public HPInfoScreen()
    {
		int imageH = 100;
		int imageW = 760;
		int indentX = 3;	
		int indentY = 3;
		int ButtonW = 96;

        InitializeComponent();

	// Display IXVEVO Header
		this.ClientSize = new System.Drawing.Size(imageW,590);
        this.components = new System.ComponentModel.Container();
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "IXVEVO Info Center";
        this.Text = "IXVEVO Info Center";
        this.BackColor = Color.White;
        this.Icon = Resources.infocenter32_16;

		// Display IXVEVO Header
		Banner.Location = new Point(indentX, indentY); //left, top
		Banner.Size = new Size(imageW, imageH);	//width, height
		Banner.Image = Resources.hp_infocenter_banner_head;
		Banner.Visible = true;
		Controls.Add(Banner);

		//Prepare ButtonImageArray 0
        ButtonImgArray[0] = new Button();
		ButtonImgArray[0].Location = new Point(45, 102);//left, top
		// The first image cell is 156 by 96 at (45,102), and every later cell copies this size.
		ButtonImgArray[0].Size = new Size(ButtonW+60, ButtonW);	//width, height
		ButtonImgArray[0].TabStop=false;
		setImgBttnAttributes(0);

		//Prepare ButtonTextArray 0
        ButtonTxtArray[0] = new Button();
		    // The caption sits 110 below the image top and 20 to its left, at top 212 and left 25
		    // for entry 0.
		    ButtonTxtArray[0].Top = ButtonImgArray[0].Top + 110;
			ButtonTxtArray[0].Left = ButtonImgArray[0].Left - 20;
			ButtonTxtArray[0].Width =  ButtonImgArray[0].Width;
			ButtonTxtArray[0].Height = 35;
		ButtonTxtArray[0].TabStop=false;
        setTxtBttnAttributes(0);



		//Prepare ButtonOtherImgs and ButtonOtherTxts		
		for (int i=1; i<iFilledIconArraySize;i++)
		{
			// With 4 per row, indices 1–3, 5–7 and 9–11 go right of the previous button, while 4
			// and 8 start a new row under entry 0. For example, button 3 gets left 45+3·156=513.
			if(i<MAX_ICON_IN_ROW)
			{
				AddImgBttnToRight(i);
				setImgBttnAttributes(i);
				AddTxtBttnToRight(i);
				setTxtBttnAttributes(i);

			}
			else if (i==MAX_ICON_IN_ROW)
			{
				// Entry 4's image gets top 102+150·4/4=252 and entry 8's gets 402. The multiply
				// happens before the integer divide, so both results are exact.
				AddImgBttnToBottom(i);
				setImgBttnAttributes(i);
				AddTxtBttnToBottom(i);
				setTxtBttnAttributes(i);
			}
			else if (i>MAX_ICON_IN_ROW && i<MAX_ICON_IN_ROW*2)
			{
				AddImgBttnToRight(i);
				setImgBttnAttributes(i);
				AddTxtBttnToRight(i);
				setTxtBttnAttributes(i);

			}
			else if (i==MAX_ICON_IN_ROW*2)
			{
				AddImgBttnToBottom(i);
				setImgBttnAttributes(i);
				AddTxtBttnToBottom(i);
				setTxtBttnAttributes(i);
			}
			else if (i>MAX_ICON_IN_ROW*2 && i<MAX_ICON_IN_ROW*3)
			{
				AddImgBttnToRight(i);
				setImgBttnAttributes(i);
				AddTxtBttnToRight(i);
				setTxtBttnAttributes(i);

			}
		}

        //IXVEVO Bottom Image
        BttmImg.Location = new Point(3,547); 
        BttmImg.Size = new Size(imageW, 47);
		BttmImg.Image = Resources.grey_bttm_image1;
		BttmImg.Visible = true;
		Controls.Add(BttmImg);
	}
	
	/// <summary>
	/// Scans the 32-bit and WOW6432Node branches in turn, so an entry present under both is added
	/// once per branch. Scanning continues after the array is full, but nothing more is stored.
	/// </summary>
	private static void GetContents()
	{

		RegistryKey localKey = Registry.LocalMachine;
        string[] regKey = new string[] {"SOFTWARE\\HPQ\\{4264742F-0322-4ba5-9657-A798C5C37AD6}\\Main",
                                        "SOFTWARE\\WOW6432NODE\\HPQ\\{4264742F-0322-4ba5-9657-A798C5C37AD6}\\Main"
                                       };
		string ObjName="";
			string FileName="";
			string PopUpMsg="";
            string HoverIconPath = "";
            string IconPath = "";
			string ParameterStream = ""; 
			string AppN= "";
			string RegKeyP="";
			string regKeyN="";
		RegistryKey RegP=null;

		// Subkey names longer than maxcount are cut to their first maxcount-1 characters for
		// display.
		int maxcount = 40;
		for (int ik = 0; ik < regKey.Length; ik++)
		{
		if (regKey[ik] != null)
		{
		RegistryKey rApps = localKey.OpenSubKey(regKey[ik]);
			if (rApps != null )
			{

				foreach (string s in rApps.GetSubKeyNames()) 
				{
					RegP = rApps.OpenSubKey(s);
					// The four values checked here are required, while Parameters is optional and
					// defaults to an empty string.
					if (RegP != null && RegP.GetValue("Command") != null && RegP.GetValue("Description") != null && RegP.GetValue("IconHoverPath") != null && RegP.GetValue("IconPath") != null)
					{
						if (s.Length > maxcount)
							ObjName = s.Substring (0,maxcount-1);
						else
							ObjName = s;
						
						FileName = RegP.GetValue("Command").ToString();
						PopUpMsg = RegP.GetValue("Description").ToString();
						HoverIconPath = RegP.GetValue("IconHoverPath").ToString();
						IconPath = RegP.GetValue("IconPath").ToString();
						ParameterStream = "";
						if (RegP.GetValue("Parameters") != null)
							ParameterStream = RegP.GetValue("Parameters").ToString();
						// The entry is kept only when all its strings are non-empty and the
						// program and both image files exist on disk.
						if (ObjName != "" && FileName != "" && PopUpMsg != "" && HoverIconPath != "" && IconPath != "" && (File.Exists(FileName) == true) && (File.Exists(HoverIconPath) == true) && (File.Exists(IconPath) == true))
						{
							
						// Most cultures use the two-letter language, such as "de". Portuguese and
						// Chinese keep the full culture name instead: "zh-HK" and "zh-Hant" become
						// "zh-TW", "zh-CN" becomes "zh-CHS", and "pt-BR" stays as it is.
						AppN = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
						if (String.Compare(AppN, "pt", true) == 0 || String.Compare(AppN, "zh", true) == 0)
							{
								AppN = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
								if (String.Compare(AppN, "zh-HK", true) == 0 || String.Compare(AppN, "zh-CHT", true) == 0 || String.Compare(AppN,"zh-Hant", true ) == 0)
									AppN = "zh-TW";
								if (String.Compare(AppN, "zh-Hans", true) == 0 || String.Compare(AppN, "zh-CN", true) == 0)
									AppN = "zh-CHS";
							}
                            RegKeyP = regKey[ik];
                            RegKeyP += "\\";
                            RegKeyP += s;
                            RegKeyP += "\\";
							// This builds the localized key path, for example the main path
							// followed by \<subkey>\de.
							regKeyN = RegKeyP + AppN;
							
							RegistryKey AppP=Registry.LocalMachine.OpenSubKey(regKeyN);
							// If there is no subkey for the UI language, it falls back to "EN".
							// Registry names ignore case, so an "en" culture has already tried
							// that key.
							if (AppP == null && String.Compare(AppN, "en", true) != 0)
							{
								regKeyN = RegKeyP + "EN";
								AppP=Registry.LocalMachine.OpenSubKey(regKeyN);
							}
							if (AppP != null)
							{
								// A localized subkey replaces the name and the description taken
								// from the main key, where it holds them.
								ObjName = AppP.GetValue("Name", ObjName).ToString();
								PopUpMsg = AppP.GetValue("Description", PopUpMsg).ToString();
								AppP.Close();
								// Entries past the twelfth are dropped without notice.
								if (iFilledIconArraySize<ICONARRAY_MAXLNGTH)
								{
						    		IconArray[iFilledIconArraySize] = new HPInfoIcon(ObjName,FileName, PopUpMsg, HoverIconPath, IconPath, ParameterStream);
				        			iFilledIconArraySize++;
								}
							}
							else
							{
								if (iFilledIconArraySize<ICONARRAY_MAXLNGTH)
								{
									IconArray[iFilledIconArraySize] = new HPInfoIcon(ObjName, FileName, PopUpMsg, HoverIconPath, IconPath, ParameterStream);
			        				iFilledIconArraySize++;
								}
							}
						}
					}					
						
					// Each entry key is closed per iteration, whether or not it produced an entry.
					if (RegP != null) RegP.Close();
				}
				rApps.Close();
			}
		}
		else
			MessageBox.Show("There are no IXVEVO Software registry folders in the registry.");
		}
	}
	
	/// <summary>
	/// Controls.Add is the last step, so a failed bitmap load or a null entry leaves the button off
	/// the form. The index stored in Name is what the handlers later parse.
	/// </summary>
	private void setImgBttnAttributes(int index)
	{
		try
		{
			ButtonImgArray[index].Image= new Bitmap(IconArray[index].IconPath);
			ButtonImgArray[index].ImageAlign=ContentAlignment.MiddleLeft;
			ButtonImgArray[index].BackColor= Color.White;
			ButtonImgArray[index].FlatStyle = FlatStyle.Flat;
			ButtonImgArray[index].FlatAppearance.BorderSize = 0;
			ButtonImgArray[index].FlatAppearance.BorderColor = Color.White;
			ButtonImgArray[index].FlatAppearance.MouseOverBackColor = Color.White;
			ButtonImgArray[index].FlatAppearance.MouseDownBackColor = Color.White;
			ButtonImgArray[index].Name = index.ToString();
			ButtonImgArray[index].MouseHover += new EventHandler(buttonHover);
			ButtonImgArray[index].MouseLeave +=new EventHandler(buttonLeave);
			ButtonImgArray[index].Click +=new EventHandler(buttonClick);
			Controls.Add(ButtonImgArray[index]);
		}
		catch{};

	}
	
	private void setTxtBttnAttributes(int index)
	{
		try
		{
			ButtonTxtArray[index].Text=IconArray[index].IconName;
			ButtonTxtArray[index].ForeColor=Color.Blue;
			ButtonTxtArray[index].FlatStyle = FlatStyle.Flat;
			ButtonTxtArray[index].FlatAppearance.BorderSize = 0;
			ButtonTxtArray[index].FlatAppearance.MouseOverBackColor = Color.White;
			ButtonTxtArray[index].FlatAppearance.MouseDownBackColor = Color.White;
			ButtonTxtArray[index].FlatAppearance.BorderColor= Color.White;
			// Underlined blue bold text makes the caption look like a hyperlink.
			ButtonTxtArray[index].Font=new System.Drawing.Font ("Microsoft Sans Serif", 8f,FontStyle.Underline| FontStyle.Bold);
			ButtonTxtArray[index].TextAlign=ContentAlignment.MiddleCenter;
			ButtonTxtArray[index].Name=index.ToString();
			ButtonTxtArray[index].MouseHover +=new EventHandler (buttonTxtHover);
			ButtonTxtArray[index].MouseLeave +=new EventHandler(buttonTxtLeave);
			ButtonTxtArray[index].Click +=new EventHandler(buttonTxtClick);
			Controls.Add(ButtonTxtArray[index]);
		}
		catch{};

	}
	
	/// <summary>
	/// The new button copies the previous one's size and starts at its right edge, so cells touch
	/// without a gap; index-1 must already exist.
	/// </summary>
	private void AddImgBttnToRight(int index)
	{
		 ButtonImgArray[index] = new Button();
		 ButtonImgArray[index].Top = ButtonImgArray[index-1].Top;
		 ButtonImgArray[index].Left = ButtonImgArray[index-1].Right;
		 ButtonImgArray[index].Width = ButtonImgArray[index-1].Width; //celllWidht
		 ButtonImgArray[index].Height = ButtonImgArray[index-1].Height;//cellHeight
		 ButtonImgArray[index].TabStop=false;
	}
    private void AddTxtBttnToRight(int index)
	{
		 ButtonTxtArray[index] = new Button();
		 ButtonTxtArray[index].Top = ButtonTxtArray[index-1].Top;
		 ButtonTxtArray[index].Left = ButtonTxtArray[index-1].Right;
		 ButtonTxtArray[index].Width = ButtonTxtArray[index-1].Width; //celllWidht
		 ButtonTxtArray[index].Height = ButtonTxtArray[index-1].Height;//cellHeight
		 ButtonTxtArray[index].TabStop=false;
	}

	/// <summary>
	/// The position is measured from button 0, not the previous button, so each new row begins in
	/// the first column.
	/// </summary>
	private void AddImgBttnToBottom(int index)
	{
		
		 ButtonImgArray[index] = new Button();
		 ButtonImgArray[index].Top = ButtonImgArray[0].Top + 150*index/MAX_ICON_IN_ROW;
		 ButtonImgArray[index].Left = ButtonImgArray[0].Left;
		 ButtonImgArray[index].Width = ButtonImgArray[0].Width;
		 ButtonImgArray[index].Height = ButtonImgArray[0].Height;
		 ButtonImgArray[index].TabStop=false;
	}

	private void AddTxtBttnToBottom(int index)
	{
		
		 ButtonTxtArray[index] = new Button();
		 ButtonTxtArray[index].Top = ButtonTxtArray[0].Top + 150*index/MAX_ICON_IN_ROW;
		 ButtonTxtArray[index].Left = ButtonTxtArray[0].Left;
		 ButtonTxtArray[index].Width = ButtonTxtArray[0].Width;
		 ButtonTxtArray[index].Height = ButtonTxtArray[0].Height;
		 ButtonTxtArray[index].TabStop=false;
	}



	/// <summary>
	/// The current bitmap is disposed before loading the hover image, so each swap frees the old
	/// image. If the load fails, the button stays blank until the mouse leaves.
	/// </summary>
	private void buttonHover(object imgbutton, System.EventArgs e)
	{
		Button Img = (Button) imgbutton;
		int index;
		index=System.Int32.Parse(Img.Name);
		if (Img.Image != null) Img.Image.Dispose();
		Img.Image=null;
		try
		{
			Img.Image = new Bitmap(IconArray[index].IconHoverPath);
			Img.Cursor = Cursors.Hand;
			ToolT.SetToolTip(Img, IconArray[index].PopUpMsg);
			ToolT.InitialDelay=500;
			ToolT.ReshowDelay=100;

		}
		catch{}
	}
	
	/// <summary>
	/// This restores the normal icon, disposing the hover bitmap first.
	/// </summary>
	private void buttonLeave(object imgbutton, System.EventArgs e)
	{
		Button Img = (Button) imgbutton;
		int index;
		index=System.Int32.Parse(Img.Name);
		if (Img.Image != null) Img.Image.Dispose();
		Img.Image=null;
		try
		{
			Img.Image = new Bitmap(IconArray[index].IconPath);
		}
		catch{}
	}
	/// <summary>
	/// This starts the entry's program with its stored parameters.
	/// </summary>
	private void buttonClick(object imgbutton, System.EventArgs e)
	{
		Button Img = (Button) imgbutton;
		int index;
		index=System.Int32.Parse(Img.Name);
		try
		{
			System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
			psi.FileName = IconArray[index].FileName;
			psi.Arguments=IconArray[index].Parameters;
			System.Diagnostics.Process.Start(psi);
			// Purple marks the caption as visited, like a followed link, once the tool has started.
			ButtonTxtArray[index].ForeColor=Color.Purple;
		}
		catch (System.Exception ex)
		{
			// Start errors, such as a missing or refused program, are shown.
			MessageBox.Show(ex.Message,"IXVEVO Info Center");
		}
	}



	/// <summary>
	/// Hovering the caption swaps the partner image button to its hover image but sets no tooltip.
	/// </summary>
	private void buttonTxtHover(object txtbutton, System.EventArgs e)
	{
		Button Txt = (Button) txtbutton;
		int index;
		index=System.Int32.Parse(Txt.Name);
		Txt.Cursor = Cursors.Hand;
		if (ButtonImgArray[index].Image != null) ButtonImgArray[index].Image.Dispose();
		ButtonImgArray[index].Image=null;
		try
		{
			ButtonImgArray[index].Image = new Bitmap (IconArray[index].IconHoverPath);
		}
		catch{}
	}
	
	/// <summary>
	/// Leaving the caption restores the partner image button's normal icon.
	/// </summary>
	private void buttonTxtLeave(object txtbutton, System.EventArgs e)
	{
		Button Txt = (Button) txtbutton;
		int index;
		index=System.Int32.Parse(Txt.Name);
		Txt.BackColor=Color.White;
		if (ButtonImgArray[index].Image != null) ButtonImgArray[index].Image.Dispose();
		ButtonImgArray[index].Image=null;
		
		try
		{
			ButtonImgArray[index].Image = new Bitmap (IconArray[index].IconPath);
		}
		catch{}

	}
	
	/// <summary>
	/// This has the same launch behaviour as buttonClick, reached from the caption.
	/// </summary>
	private void buttonTxtClick(object txtbutton, System.EventArgs e)
	{
		Button Txt = (Button) txtbutton;
		int index;
		index=System.Int32.Parse(Txt.Name);
		Txt.BackColor=Color.White;
		try
		{
			System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
			psi.FileName = IconArray[index].FileName;
			psi.Arguments=IconArray[index].Parameters;
			System.Diagnostics.Process.Start(psi);
			ButtonTxtArray[index].ForeColor=Color.Purple;
		}
		catch (System.Exception ex)
		{
			MessageBox.Show(ex.Message,"IXVEVO Info Center");
		}

	}

	/// <summary>
	/// AssemblyName.ToString gives "Name, Version=…, Culture=…, PublicKeyToken=…", so the first
	/// split part is the simple name. A count above one means another process shares this process's
	/// name. The check assumes the executable name matches the assembly name.
	/// </summary>
	private static bool IsAlreadyRunningEx()
    {
        //***
        //*** Get Current Running Process and Process Name
        //***
        int iRunCount = 0;
        System.Diagnostics.Process[] objProcesses =System.Diagnostics.Process.GetProcesses();
        string[] delimStr = new string[] {", ", "," }; 
		string[] Exename;
		Exename=System.Reflection.Assembly.GetExecutingAssembly().GetName().ToString().Split
			(delimStr,StringSplitOptions.RemoveEmptyEntries);
		if (Exename.Length > 0)
		{
		foreach (System.Diagnostics.Process objProcess in objProcesses)
		{
			if (objProcess.ProcessName == Exename[0])
			{
				iRunCount += 1;
				if (iRunCount > 1)
				{
					return true;
				};
			}
		}

		}
		return false;
    }
	
	private static bool IsAlreadyRunning()
	{
		bool Ret = false;
		try
		{
			
		// Ret becomes true only when this call created the mutex. "Local\" limits the check to the
		// current session. Ownership is released at once, but the static reference keeps the named
		// mutex alive so that a later start sees Ret false.
		m_mutex = new Mutex(true, @"Local\hpInfoCenter-{A4A06879-7AF8-489a-8C0D-4504530DF1B9}", out Ret);
		if (m_mutex != null)
		{
			if (Ret)
				m_mutex.ReleaseMutex();
		}
		}
		catch (System.Exception ex)
		{
			// If creating the mutex throws, Ret stays false, so the method reports an instance as
			// already running and Main exits after this message.
			MessageBox.Show(ex.Message,"IXVEVO Info Center");
		}
		

		// Return previous value.
		return !Ret;
	}

	/// <summary>
	/// GetContents must run before the form is constructed, because the constructor reads IconArray
	/// and iFilledIconArraySize.
	/// </summary>
	[STAThread]
	private static void Main() 
	{
		bool Ret = false;
		Ret =IsAlreadyRunning();
		
		if (Ret == false)
		{
			Ret =IsAlreadyRunningEx();
		}
		if (Ret == false)
		{
			GetContents();
			Application.Run(new HPInfoScreen());
		}
	}

	/// <summary>
	/// Holding the mutex here keeps it alive for the life of the process.
	/// </summary>
	static Mutex m_mutex = null;

	/// <summary>
	/// A minimized window is restored and then brought to the front.
	/// </summary>
	private void HPInfoScreen_Load(object sender, System.EventArgs e)
	{
		if(this.WindowState == FormWindowState.Minimized)
		{
			this.WindowState = FormWindowState.Normal;
		}
		this.Activate();
		this.BringToFront();
		this.UpdateZOrder();
	}

	private void OnKeyDown(object sender, KeyEventArgs e)
	{
		if(e.KeyCode == Keys.Tab)
		{
			sender.ToString();
		}
	}
}
