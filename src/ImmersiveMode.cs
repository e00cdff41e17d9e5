/// <summary>
/// Singleton component whose GameObject persists across scene loads once Awake runs.
/// </summary>
public class ImmersiveMode : SA_Singleton<ImmersiveMode> {


	void Awake () {
		DontDestroyOnLoad(gameObject);

	}





    public void EnableImmersiveMode() {
        
    }
}
