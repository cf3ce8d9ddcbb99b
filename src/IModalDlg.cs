/// <summary>
/// Internal dialog contract with two parameterless methods, AddAcceptInputs and RemoveAcceptInputs.
/// </summary>
interface IModalDlg
{
    void AddAcceptInputs();

	void RemoveAcceptInputs();
}
