/// <summary>
/// Bundles input settings with running Md5State, both created with each instance.
/// </summary>
internal class Md5Context
    {
        public InputState Input = new InputState();
        public Md5State State = new Md5State();
    }
