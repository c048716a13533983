using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(ConfigurationName="ISupportUpload")]
public interface ISupportUpload
{
    [OperationContract(Action="http://tempuri.org/ISupportUpload/IsRefNoValid", ReplyAction="http://tempuri.org/ISupportUpload/IsRefNoValidResponse")]
    IsRefNoValidResponse IsRefNoValid(IsRefNoValidRequest request);

    [OperationContract(Action="http://tempuri.org/ISupportUpload/GetMissingParts", ReplyAction="http://tempuri.org/ISupportUpload/GetMissingPartsResponse")]
    GetMissingPartsResponse GetMissingParts(GetMissingPartsRequest request);

    [OperationContract(Action="http://tempuri.org/ISupportUpload/DoUpload", ReplyAction="http://tempuri.org/ISupportUpload/DoUploadResponse")]
    [return: MessageParameter(Name="ErrorCode")]
    SupportUploadShared.ServerErrorCode DoUpload(string refNumber, byte[] data, int part, int numberOfParts);
}
