using UnityEngine;


 //!
 //! 
 //! This class is used to store information about a GUI Message and who it is intended to be displayed to.
 //! 
 //!
 //! \ingroup GUIInterface
public class GI_GUIMessageInfo {

		 //!
		 //! Controller the message is displayed to.
		 //!
    public GI_RaceDriverAbstractController	TheController;					///< Controller the message is displayed to.

		 //!
		 //! 
		 //! Message to display.
		 //! 
		 //!
    public string 				TheMessage;

		 //!
		 //! 
		 //! How long to display the GUI Message.
		 //! 
		 //!
    public float				TheDuration;
}
