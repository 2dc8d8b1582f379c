namespace PoliceLifeS.Scripts.WebRequestContent
{
    /// <summary>
    /// Pairs the posted form text with the raw response body that came back.
    /// </summary>
    class WebResponse
    {
        public string postData;
        public string getData;

        public WebResponse(string postData, string getData)
        {
            //Erzeugen eines WebResponse-Objekts mit den übergebenen Werten

            this.postData = postData;
            this.getData = getData;

        }
    }
}
