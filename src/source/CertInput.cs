using LANBETRO.Utility.Geometric;

namespace LANBETRO.Utility.Cryptography
{
    /// <summary>
    /// Holds the inputs for loading a certificate. Path and Password can be set only through
    /// constructors, here or in a derived class.
    /// </summary>
    public class CertInput
    {
        /// <summary>
        /// Path to certification file 
        /// </summary>
        private string path = string.Empty;
        /// <summary>
        /// Password for certification
        /// </summary>
        private string password = string.Empty;

        /// <summary>
        /// Path to image, which is connected with certification
        /// </summary>
        private string imagePath = string.Empty;

        /// <summary>
        /// Is the information about certification visible?
        /// </summary>
        private bool isVisible = false;

        /// <summary>
        /// Rectangle for positioning visual certification
        /// </summary>
        private Rectangle container;
        
        /// <summary>
        /// Path to certification file
        /// </summary>
        public string Path
        {
            get { return path; }
            protected set { path = value; }
        }

        /// <summary>
        /// Gets password
        /// </summary>
        public string Password
        {
            get { return password; }
            protected set { password = value; }
        }

        /// <summary>
        /// Gets/Sets path to image
        /// </summary>
        public string ImagePath
        {
            get { return this.imagePath; }
            set { this.imagePath = value; }
        }

        /// <summary>
        /// Gets/Sets isVisible
        /// </summary>
        public bool IsVisible
        {
            get { return this.isVisible; }
            set { this.isVisible = value; }
        }

        /// <summary>
        /// Gets/Sets rectangle container for position.
        /// </summary>
        public Rectangle Container
        {
            get { return this.container; }
            set { this.container = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public CertInput()
        {
        }

        /// <summary>
        /// Copies path, password etc from other certInput
        /// </summary>
        /// <param name="old">Copied certInput.</param>
        public CertInput(CertInput old)
            : this(old.Path, old.Password, old.ImagePath, old.IsVisible, old.Container)
        { 
        }

        /// <summary>
        /// Constructor that updates path, password etc. for certification input
        /// </summary>
        /// <param name="path">Path to certification file</param>
        /// <param name="password">Certification password</param>
        /// <param name="imagePath">Path to image for certification</param>
        /// <param name="isVisible">If the visual information is visible?</param>
        /// <param name="rect">Position of certification information</param>
        public CertInput(string path, string password, string imagePath, bool isVisible, Rectangle rect)
        {
            this.Path = path;
            this.Password = password;
            this.ImagePath = imagePath;
            this.IsVisible = isVisible;
            this.Container = rect;
        }
    }
}
