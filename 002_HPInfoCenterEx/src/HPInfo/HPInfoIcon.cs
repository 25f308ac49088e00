using System;

namespace HPInfo
{
	/// <summary>
	/// Data for one tool button: caption, program to start, tooltip text, two image paths and
	/// arguments.
	/// </summary>
	public class HPInfoIcon
	{
		
		/// <summary>
		/// IconName holds the display name of the icon
		/// </summary>
		/// 
		private string m_iconName="";//Object name is being captured with regkey
		private string m_fileName="";//program name for pstart
		private string m_popUpMsg="";//description / tool tip displayed for icon
		private string m_iconHoverPath="";//icon second image when mouse hovers
		private string m_iconPath="";//image icon or default
		private string m_parameters = "";//params to run app
		
		/// <summary>
		/// Stores values as given, without checks. GetContents has already confirmed the program
		/// and both images exist.
		/// </summary>
		public HPInfoIcon(string iname, string fname, string popupmsg, 
			string iconhpath, string iconpath, string parameters	)
		{
			m_iconName=iname;
			m_fileName=fname;
			m_popUpMsg=popupmsg;
			m_iconHoverPath=iconhpath;
			m_iconPath=iconpath;
			m_parameters = parameters;
		}

		public string IconName
		{
			get
			{
				return m_iconName;
			}
			set
			{
				m_iconName=value;
			}
			
		}
		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName=value;
			}
			
		}
		public string PopUpMsg
		{
			get
			{
				return m_popUpMsg;
			}
			set
			{
				m_popUpMsg=value;
			}
			
		}
		public string IconHoverPath
		{
			get
			{
				return m_iconHoverPath;
			}
			set
			{
				m_iconHoverPath=value;
			}
			
		}
		public string IconPath
		{
			get
			{
				return m_iconPath;
			}
			set
			{
				m_iconPath=value;
			}
			
		}
		/// <summary>
		/// Passed as the process arguments when the tool is started.
		/// </summary>
		public string Parameters
		{
			get
			{
				return m_parameters;
			}
			set
			{
				m_parameters=value;
			}
			
		}
	}
}
