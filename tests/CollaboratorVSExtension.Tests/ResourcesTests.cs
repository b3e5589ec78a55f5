using RalneRex.Collaborator;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void ClientPathMessagesComeFromTheBuiltAssembly()
        {
            Assert.False(string.IsNullOrWhiteSpace(Resources.c_error_CcollabPathEmpty));
            Assert.Contains("/opt/ccollab", string.Format(Resources.c_ask_CcollabPathIncorrect, "/opt/ccollab"));
            Assert.NotNull(Resources.EditorStub);
        }

        [Fact]
        public void WizardStepTextsAreFound()
        {
            Assert.False(string.IsNullOrWhiteSpace(Resources.c_step_caption_SelectWizardMode));
            Assert.False(string.IsNullOrWhiteSpace(Resources.c_cl_text_AddLocalFiles));
        }
    }
}
