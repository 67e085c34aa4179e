/*
 * Drives the scenario editor's view model in the headless program that TestApp sets up. Each test
 * opens the editor on a newly named scenario, makes its edits through view-model calls, and
 * answers any confirmation window through TestApp. It then reloads the scenario from storage to
 * check what was written. Finding windows relies on queued UI jobs having run, which OpenWindow
 * and Answer take care of. All tests share one desktop lifetime and one temporary home, and the
 * assembly turns off parallel runs.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using SeltaRex.Contracts.Services;
using SeltaRex.Models;
using SeltaRex.ViewModels;
using SeltaRex.Views;
using Xunit;

namespace SeltaRex.Tests
{
    public class ScenarioEditorTests
    {
        /// <summary>
        /// Resolved from the container that TestApp's module initializer fills before any test
        /// runs, so it writes to the same temporary home as the program under test.
        /// </summary>
        private readonly IDataService dataService = AppContainer.Resolve<IDataService>();

        /// <summary>
        /// Reads the scenario back from disk on each call, not from editor.Scenario, so an
        /// assertion on it shows that the edit was saved and not only held in memory.
        /// </summary>
        private Scenario Stored(EditScenarioWindowViewModel editor) => dataService.LoadScenario(editor.Scenario.Name).Scenario!;

        [AvaloniaFact]
        public void ChoiceMomentsAreAddedInIdOrderWithValidUniqueIds()
        {
            var editor = TestApp.OpenScenarioEditor(out _);

            // Id 0 is refused as not a valid whole number, and the editor stays in add mode; the
            // cancel is needed before the next add can start.
            TestApp.AddChoiceMoment(editor, 0, "Zonder Id");
            Assert.Equal("Uw nieuwe keuzemoment heeft nog geen geldig Id, dit moet een geheel getal zijn.", editor.StatusText);
            editor.CancelSaveChoiceMoment();
            // Node 3 is added before node 1, yet storage lists 1 first, which shows that saving
            // sorts nodes by Id.
            TestApp.AddChoiceMoment(editor, 3, "Bos");
            TestApp.AddChoiceMoment(editor, 1, "Begin");
            TestApp.AddChoiceMoment(editor, 3, "Dubbel");
            Assert.Equal("Dit keuzemoment bestaat al, kies een ander ID.", editor.StatusText);
            // After a refused duplicate, the current node in the editor has its Id reset to 0.
            Assert.Equal(0, editor.CurrentChoiceNode.Id);
            editor.CancelSaveChoiceMoment();

            // Only the two accepted nodes reach storage, each shown as "[Id] Title".
            Assert.Equal(new[] { "[1] Begin", "[3] Bos" }, Stored(editor).ChoiceNodes.Select(node => node.ToString()));
        }

        [AvaloniaFact]
        public void EditingAChoiceMomentResortsRefusesATakenIdAndCancelRestores()
        {
            var editor = TestApp.OpenScenarioEditor(out _);
            // With no node selected, editing only sets a status message.
            editor.EditChoiceMoment();
            Assert.Equal("Gelieve eerst een keuzemoment te selecteren.", editor.StatusText);
            TestApp.AddChoiceMoment(editor, 1, "Begin");
            TestApp.AddChoiceMoment(editor, 3, "Bos");

            editor.SelectedChoiceNodeIndex = 0;
            editor.EditChoiceMoment();
            // Id 3 already belongs to "Bos", so the save is refused.
            editor.CurrentChoiceNode.Id = 3;
            editor.AttemptToSaveChoiceMoment();
            Assert.Equal("Er is al een keuzemoment met dit ID, kies een ander alstublieft.", editor.StatusText);
            editor.CurrentChoiceNode.Title = "Anders";
            // The title was changed after the refusal, but cancelling restores both the Id and the
            // title of the node in memory.
            editor.CancelSaveChoiceMoment();
            Assert.Equal("[1] Begin", editor.Scenario.ChoiceNodes[0].ToString());

            editor.SelectedChoiceNodeIndex = 0;
            editor.EditChoiceMoment();
            editor.CurrentChoiceNode.Id = 7;
            editor.AttemptToSaveChoiceMoment();
            // The new Id 7 moves this node behind node 3, so a saved edit re-sorts the list.
            Assert.Equal(new[] { 3, 7 }, Stored(editor).ChoiceNodes.Select(node => node.Id));

            // After that re-sort, index 1 is the former "Begin" node; selecting it makes it
            // current without calling EditChoiceMoment, and UpdateDescription saves only the
            // description.
            editor.SelectedChoiceNodeIndex = 1;
            editor.CurrentChoiceNode.Description = "Het einde";
            editor.UpdateDescription();
            Assert.Equal("Het einde", Stored(editor).ChoiceNodes[1].Description);
        }

        [AvaloniaFact]
        public void DeletesAskFirstAndDialogsAreRenumbered()
        {
            var editor = TestApp.OpenScenarioEditor(out _);
            TestApp.AddChoiceMoment(editor, 1, "Begin");
            TestApp.AddChoiceMoment(editor, 2, "Weg");
            editor.SelectedChoiceNodeIndex = 0;
            // Each pass adds a dialog and saves it unchanged from the dialog editor, which numbers
            // the dialogs 1, 2 and 3 in the order they were added.
            for (int i = 0; i < 3; i++)
            {
                editor.AddNewDialog();
                TestApp.OpenWindow<EditDialogWindow>().ViewModel<EditDialogWindowViewModel>().SaveAndReturnToScenarioWindow();
            }
            Assert.Equal(new[] { 1, 2, 3 }, Stored(editor).ChoiceNodes[0].Dialogs.Select(dialog => dialog.Sequence));

            editor.SelectedDialogIndex = 1;
            // Deleting the middle dialog and confirming leaves sequences 1 and 2, so the remaining
            // dialogs are renumbered without a gap.
            editor.DeleteSelectedDialog();
            TestApp.Answer(yes: true);
            Assert.Equal(new[] { 1, 2 }, Stored(editor).ChoiceNodes[0].Dialogs.Select(dialog => dialog.Sequence));
            editor.SelectedDialogIndex = 0;
            editor.DeleteSelectedDialog();
            // Closing the confirmation window without answering must delete nothing; RunJobs lets
            // the close finish so that the next delete opens a fresh confirmation window.
            TestApp.OpenWindow<ConfirmationDialog>().Close();
            Avalonia.Threading.Dispatcher.UIThread.RunJobs();
            editor.DeleteSelectedDialog();
            TestApp.Answer(yes: false);
            Assert.Equal("Dialoog verwijderen geannuleerd.", editor.StatusText);
            Assert.Equal(2, Stored(editor).ChoiceNodes[0].Dialogs.Count);

            // Node 2 has no dialogs, and deleting it still goes through the same yes or no
            // question.
            editor.SelectedChoiceNodeIndex = 1;
            editor.DeleteSelectedChoiceNode();
            TestApp.Answer(yes: true);
            Assert.Equal(new[] { 1 }, Stored(editor).ChoiceNodes.Select(node => node.Id));
        }

        [AvaloniaFact]
        public void PossibleOutcomesAreAddedEditedShownAndDeleted()
        {
            var editor = TestApp.OpenScenarioEditor(out _);
            TestApp.AddChoiceMoment(editor, 1, "Begin");
            editor.SelectedChoiceNodeIndex = 0;
            editor.AddNewPossibleOutcome();
            // A possible outcome opens the same dialog editor window, with its own window title.
            var outcomeEditor = TestApp.OpenWindow<EditDialogWindow>().ViewModel<EditDialogWindowViewModel>();
            Assert.Equal("Mogelijk antwoord bewerken...", outcomeEditor.WindowTitle);
            // The number set here is the one the outcome later shows in brackets, as in "[5]
            // Vlucht".
            outcomeEditor.DialogSequence = 5;
            outcomeEditor.PossibleOutcomeDescription = "Vlucht";
            outcomeEditor.AddNewDialogLine();
            outcomeEditor.CurrentDialogLine.Text = "Weg hier!";
            outcomeEditor.SaveAndReturnToScenarioWindow();
            Assert.Equal("[5] Vlucht", Stored(editor).ChoiceNodes[0].PossibleOutcomes.Single().ToString());

            editor.SelectedOutcomeIndex = 0;
            // Selecting the outcome fills Summary with the text of its dialog lines.
            Assert.Contains("Weg hier!", editor.Summary);
            editor.EditSelectedPossibleOutcome();
            // Both calls return the same editor window, the last visible one; the second call only
            // saves the new description.
            TestApp.OpenWindow<EditDialogWindow>().ViewModel<EditDialogWindowViewModel>().PossibleOutcomeDescription = "Verstoppen";
            TestApp.OpenWindow<EditDialogWindow>().ViewModel<EditDialogWindowViewModel>().SaveAndReturnToScenarioWindow();
            Assert.Equal("[5] Verstoppen", Stored(editor).ChoiceNodes[0].PossibleOutcomes.Single().ToString());

            editor.SelectedOutcomeIndex = 0;
            editor.DeleteSelectedPossibleOutcome();
            TestApp.Answer(yes: true);
            Assert.Empty(Stored(editor).ChoiceNodes[0].PossibleOutcomes);
        }

        [AvaloniaFact]
        public void DoubleClickingADialogOpensItAndPointingAtOneListClearsTheOther()
        {
            var editor = TestApp.OpenScenarioEditor(out EditScenarioWindow window);
            TestApp.AddChoiceMoment(editor, 1, "Begin");
            editor.SelectedChoiceNodeIndex = 0;
            editor.AddNewDialog();
            TestApp.OpenWindow<EditDialogWindow>().ViewModel<EditDialogWindowViewModel>().SaveAndReturnToScenarioWindow();
            // The outcome is added straight to the node, without the editor, only so that there is
            // a selected outcome for the pointer move to clear.
            editor.CurrentChoiceNode.PossibleOutcomes.Add(new Wrappers.PossibleOutcome());
            editor.SelectedOutcomeIndex = 0;
            var dialogList = window.GetLogicalDescendants().OfType<ListBox>().Single(list => list.Name == "dialogListBox");
            // Layout must run so that the list has real bounds before a point inside it is
            // translated into window coordinates.
            window.UpdateLayout();
            // The point is expected to fall on the first dialog item, which the final assertion
            // confirms.
            Point item = dialogList.TranslatePoint(new Point(30, 15), window)!.Value;

            // Moving the pointer over the dialog list alone clears the outcome selection to -1.
            window.MouseMove(item);
            Assert.Equal(-1, editor.SelectedOutcomeIndex);
            window.MouseDown(item, MouseButton.Left);
            window.MouseUp(item, MouseButton.Left);
            // The second press and release right after the first makes a double-click.
            window.MouseDown(item, MouseButton.Left);
            window.MouseUp(item, MouseButton.Left);

            // The dialog editor is opened as a window owned by the scenario window.
            var dialogEditor = window.OwnedWindows.OfType<EditDialogWindow>().Single();
            dialogEditor.Close();
            // The view model still holds its dialog after the window closes, and it is the node's
            // first dialog object itself.
            Assert.Same(editor.CurrentChoiceNode.Dialogs[0], dialogEditor.ViewModel<EditDialogWindowViewModel>().Dialog);
        }
    }
}
